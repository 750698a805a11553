namespace SDK.Login
{
    /// <summary>
    /// Marks a login provider that LoginMgr's reflection scan registers (one per
    /// ELoginTypeEnum). It needs a public parameterless constructor.
    /// </summary>
    public interface IMainLoginMgr : ILoginMgr
    {
    }
}
