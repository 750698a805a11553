namespace SDK.Purchase
{
    /// <summary>
    /// Marks a billing backend that PurchaseMgr's reflection scan picks. It needs a public
    /// parameterless constructor.
    /// </summary>
    public interface IMainPurchaseMgr : IPurchaseMgr
    {
    }
}
