/*
 * Profile record saved as JSON by UserDataTable. UserDataTable fills registration time, cuid and
 * nickname in SetInitialData, and updates login time and count after each completed read.
 */
namespace BrickGame {
    public class UserData {


        // 注册时间
        public long registerTime = 0;
        
        // 唯一标识
        public string cuid;

        // 当前昵称
        public string nickname;

        // 最近登录时间
        public long lastLoginTime;

        // 登录次数
        public int loginCount;

        // 注册时客户端版本号
        public string registerVersion;

        // 当前客户端版本号
        public string currentVersion;

        // 总充值金额
        public int totalRechargeMoney;

        // 充值次数
        public int totalRechargeCount;

    }
}
