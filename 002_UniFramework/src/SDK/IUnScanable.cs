namespace Code.SDK
{
    /// <summary>
    /// Keeps a type out of the SDK's reflection scans (EventMgr skips it): for wrappers that
    /// forward to a provider and must not be registered as one themselves.
    /// </summary>
    public interface IUnScanable
    {
    }
}
