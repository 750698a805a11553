/*
 * Abstract base for payment configs, identified to IELConfig callers as PURCHASE.
 */
namespace SDK
{
    /// <summary>
    /// 支付配置
    /// </summary>
    public abstract class PurchaseConfig : IELConfig
    {

        public EConfigType GetConfigType()
        {
            return EConfigType.PURCHASE;
        }
    }
}
