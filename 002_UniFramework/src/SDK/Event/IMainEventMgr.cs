namespace SDK.Event
{
    /// <summary>
    /// Marks an analytics provider that EventMgr's reflection scan registers, unless it is also
    /// Code.SDK.IUnScanable. It needs a public parameterless constructor.
    /// </summary>
    public interface IMainEventMgr : IEventMgr
    {
    }
}
