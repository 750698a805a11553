namespace BrickGame.Battle
{
    /// <summary>
    /// Marker for the data entries a battle data system keeps by type; it declares no members.
    /// </summary>
    public interface IBattleData
    {
    }
}
