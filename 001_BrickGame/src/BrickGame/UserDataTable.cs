/*
 * Persists UserData as JSON in UserData.data. SetInitialData builds a guest profile and marks it
 * for saving at once. After a read completes, it stamps the login time, increments the login count
 * and marks a save. UUID and NickName expose the stored identifier and name.
 */
using UniFramework.Utils;

using Newtonsoft.Json;
using System;


namespace BrickGame {
    public class UserDataTable : DataBase {
        private UserData m_Data = null;



        /// <summary>
        /// 设置初始数据
        /// </summary>
        protected override void SetInitialData() {
            // 处理为访客账号
            string cuid = Guid.NewGuid().ToString();
            // Guid.ToString() gives hex digits in dash-separated groups, so Substring(0, 8) takes
            // the first group. For example, a cuid starting "3f2a9c1b-" gives the nickname
            // Guest_3f2a9c1b.
            m_Data = new UserData
            {
                registerTime = UtcTime.CurrentTimestamp,
                cuid = cuid,
                nickname = "Guest_" + cuid.Substring(0, 8)
            };
            
            // 不用等玩家修改名字才保存
            SaveMark();
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        protected override string GetFileName()
        {
            return "UserData.data";
        }

        protected override void OnReadSucceed(string jsonStr) {
            m_Data = JsonConvert.DeserializeObject<UserData>(jsonStr);
        }

        protected override void OnReadDataCompleted() {
            m_Data.lastLoginTime = UtcTime.NowInSeconds;
            m_Data.loginCount++;
            SaveMark();
        }

        protected override string GetJsonData() {
            return JsonConvert.SerializeObject(m_Data);
        }

        public string UUID => m_Data.cuid;

        public string NickName => m_Data.nickname;

        private void UpdateUserVersion()
        {
            var registerVersion = m_Data.registerVersion;
        }

    }
}
