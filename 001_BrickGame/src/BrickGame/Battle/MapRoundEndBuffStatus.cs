/*
 * Placeholder status: its enter, update and exit hooks do nothing and it never asks to advance.
 * When it is left, RoundEnd is next.
 */
namespace BrickGame.Battle
{
    public class MapRoundEndBuffStatus : MapBaseStatus
    {
        public override MapConst.MapStatus Status => MapConst.MapStatus.RoundEndBuff;
        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.RoundEnd;
        }

        public override void OnEnter()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
