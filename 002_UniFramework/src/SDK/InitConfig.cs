/*
 * Abstract base for init configs, identified to IELConfig callers as INIT.
 */
namespace SDK
{
    /// <summary>
    /// 初始化配置
    /// </summary>
    public abstract class InitConfig : IELConfig
    {
        public EConfigType GetConfigType()
        {
            return EConfigType.INIT;
        }
    }
}
