/*
 * Status at the start of a round for buffs. It asks once to advance to RoundStart after the stored
 * block move animation end time has passed.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapRoundStartBuffStatus : MapBaseStatus
    {
        private bool m_HadRequireNext;
        private BattleMapStateData m_MapStateData;

        public override MapConst.MapStatus Status => MapConst.MapStatus.RoundStartBuff;

        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.RoundStart;
        }

        public override void OnEnter()
        {
            // Reset each entry so every round produces its own request.
            m_HadRequireNext = false;
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
        }

        public override void OnUpdate()
        {
            TryToEnterNext();
        }

        private void TryToEnterNext()
        {
            // Checked every frame. DoNext's flag makes this a single request.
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

        public override void OnExit()
        {
        }
    }
}
