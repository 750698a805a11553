/*
 * Status after a shot that waits for a speed-up skip event. On each skip it cancels any pending
 * timer. If the battle result is already decided it advances at once; otherwise it schedules a
 * single delayed request after the ball-return time, in seconds. The next status is RoundEnd.
 */
using UniFramework;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class MapBallSpeedUpStatus : MapBaseStatus
    {
        private BattleMapStateData m_StateData;
        /// <summary>
        /// -1 means no timer task is pending.
        /// </summary>
        private int m_TaskId = -1;

        public override MapConst.MapStatus Status => MapConst.MapStatus.BallSpeedUp;
        
        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.RoundEnd;
        }

        public override void OnEnter()
        {
            m_StateData = Battle.DataSystem.GetData<BattleMapStateData>();
            GameEvent.AddEventListener(BattleEventMapScene.ON_SPEED_UP_SKIP, OnSpeedUpSkip);
        }

        private void OnSpeedUpSkip()
        {
            // Repeated skips restart the delay instead of stacking several requests.
            RemoveTimeTask();
            if(m_StateData.battleResult != MapConst.BattleResult.NoFinish)
            {
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
                return;
            }
            float time = DefaultConfigHelper.GetBallBackTime();
            // Runs once (count 1) after the configured number of seconds.
            m_TaskId = GameTaskUtil.AddTask(() =>
            {
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
            }, time, 1, PeTimeEnum.SECOND);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            // Cancelling the task on exit prevents the delayed request from firing after this
            // status is left.
            GameEvent.RemoveEventListener(BattleEventMapScene.ON_SPEED_UP_SKIP, OnSpeedUpSkip);
            RemoveTimeTask();
            Clear();
        }

        private void RemoveTimeTask()
        {
            GameTaskUtil.DeleteTask(m_TaskId);
            m_TaskId = -1;
        }

        public override void Clear()
        {
            RemoveTimeTask();
        }
    }
}
