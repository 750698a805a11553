/*
 * A kill count for an entity id, and whether that entity is a target.
 */
namespace BrickGame.Battle
{
    public struct MapKillData
    {
        public string EntityId;
        public int KillNum;
        public bool IsTarget;
    }
}
