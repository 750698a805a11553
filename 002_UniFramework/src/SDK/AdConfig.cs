/*
 * Abstract base for ad configs, identified to IELConfig callers as AD.
 */
namespace SDK
{
    /// <summary>
    /// Ad配置
    /// </summary>
    public abstract class AdConfig : IELConfig
    {
        public EConfigType GetConfigType()
        {
            return EConfigType.AD;
        }
    }
}
