/*
 * Status for balls in flight. It listens for shot frame reports only while active and asks to
 * advance to BallSpeedUp once a report says the shot flow or the whole battle has ended.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class MapBallRunningStatus : MapBaseStatus
    {
        public override MapConst.MapStatus Status => MapConst.MapStatus.BallRunning;

        public override void OnEnter()
        {
            GameEvent.AddEventListener<BattleShotFrameInfo>(BattleEvent.ON_SHOT_FRAME_INFO, OnShotFrameInfo);
        }

        public override void OnUpdate()
        {
        }

        private void OnShotFrameInfo(BattleShotFrameInfo info)
        {
            var isFinish = info.isShotFlowEnd;
            var isBattleEnd = info.isBattleEnd;
            // Either flag is enough. A battle that ends mid-shot still goes through BallSpeedUp,
            // which checks the result itself.
            if (isFinish || isBattleEnd)
            {
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
            }
        }

        public override void OnExit()
        {
            // Removing the listener on exit stops late frame reports from requesting another
            // transition after this status is left.
            GameEvent.RemoveEventListener<BattleShotFrameInfo>(BattleEvent.ON_SHOT_FRAME_INFO, OnShotFrameInfo);
        }

        public override MapConst.MapStatus GetNextStatus()
        {
           return MapConst.MapStatus.BallSpeedUp;
        }
    }
}
