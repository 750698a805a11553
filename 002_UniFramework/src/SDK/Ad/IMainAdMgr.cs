namespace SDK.Ad
{
    /// <summary>
    /// Marks an ad backend that AdMgr's reflection scan registers (one per AdPlatformType). It
    /// needs a public parameterless constructor.
    /// </summary>
    public interface IMainAdMgr : IAdMgr
    {
    }
}
