/*
 * Status that opens a round. On entry it sends the warning check, round-start enter and
 * round-start complete notices in that order. Once the block move animation end time has passed it
 * sends MAP_ROUND_START_BUFF_COMPLETE, then asks once to advance to WaitForShot.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapRoundStartStatus : MapBaseStatus
    {
        private bool m_HadRequireNext;
        private BattleMapStateData m_MapStateData;

        public override MapConst.MapStatus Status => MapConst.MapStatus.RoundStart;
        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.WaitForShot;
        }

        public override void OnEnter()
        {
            m_HadRequireNext = false;
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
            GameEvent.Send(NoticeConst.MAP_CHECKOPEN_WARNING);
            GameEvent.Send(NoticeConst.MAP_ROUND_START_ENTER);
            GameEvent.Send(NoticeConst.MAP_ROUND_START_COMPLETE);
        }

        public override void OnUpdate()
        {
            if (Time.time > m_MapStateData.BlockAnimMoveEndTime)
            {
                DoNext();
            }
        }

        private void DoNext()
        {
            if (m_HadRequireNext) return;
            m_HadRequireNext = true;
            // Sent before the transition request so listeners handle it while this status is still
            // active.
            GameEvent.Send(BattleEventMapScene.MAP_ROUND_START_BUFF_COMPLETE);
            GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
        }

        public override void OnExit()
        {
        }
    }
}
