/*
 * Status that starts a battle. It waits until the stored block move animation end time has passed,
 * then asks once to advance to RoundStart.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBattleStartStatus : MapBaseStatus
    {
        private static Coroutine m_TimerCoroutine;
        private bool m_HadRequireNext;
        private BattleMapStateData m_MapStateData;
        public override MapConst.MapStatus Status => MapConst.MapStatus.BattleStart;

        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.RoundStart;
        }

        public override void OnEnter()
        {
            // Reset on each entry so every battle start sends its own request.
            m_HadRequireNext = false;
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
        }

        public override void OnUpdate()
        {
            // Time.time is compared every frame. The flag in DoNext turns the repeated true result
            // into a single request.
            if (Time.time > m_MapStateData.BlockAnimMoveEndTime)
            {
                DoNext();
            }
        }

        private void DoNext()
        {
            if (m_HadRequireNext) return;
            m_HadRequireNext = true;
            GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
        }

        private void RunContinuousWinBuff()
        {
        }

        private void RunOutGameItems()
        {
        }

        private static void OnOutGameItemsFinish()
        {
        }

        public override void OnExit()
        {
        }
    }
}
