/*
 * Abstract base for login configs: each subclass must name its login type, and the config type is
 * fixed at LOGIN here.
 */
using SDK.Login;

namespace SDK
{
    /// <summary>
    /// 登录配置
    /// </summary>
    public abstract class LoginConfig : IELConfig
    {
        public abstract ELoginTypeEnum GetLoginType();

        public EConfigType GetConfigType()
        {
            return EConfigType.LOGIN;
        }
    }
}
