namespace BrickGame
{
    /// <summary>
    /// Marker for config accessors that ConfigMgr's reflection scan leaves out; it declares no
    /// members.
    /// </summary>
    public interface IAbsolute
    {
    }
}
