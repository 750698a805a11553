/*
 * Abstract base for event configs, identified to IELConfig callers as EVENT.
 */
namespace SDK
{
    /// <summary>
    /// 事件配置
    /// </summary>
    public abstract class EventConfig : IELConfig
    {
        public EConfigType GetConfigType()
        {
            return EConfigType.EVENT;
        }

    }
}
