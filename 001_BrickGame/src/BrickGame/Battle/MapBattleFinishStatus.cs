/*
 * Status that routes a decided battle. On entry it picks BattleWin or BattleFailed from the stored
 * result, then waits until the block move animation has ended before asking to advance once.
 */
using DG.Tweening;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBattleFinishStatus : MapBaseStatus
    {
        private BattleMapStateData m_MapStateData;
        /// <summary>
        /// For any result other than Win or Failed, OnEnter leaves this unchanged.
        /// </summary>
        private MapConst.MapStatus m_NextStatus = MapConst.MapStatus.RoundStartBuff;
        private bool m_HadRequireNext;

        public override MapConst.MapStatus Status => MapConst.MapStatus.BattleFinish;
        public override MapConst.MapStatus GetNextStatus()
        {
            return m_NextStatus;
        }

        public override void OnEnter()
        {
            m_HadRequireNext = false;
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
            if (m_MapStateData.battleResult == MapConst.BattleResult.Win)
            {
                m_NextStatus = MapConst.MapStatus.BattleWin;
            }
            else if (m_MapStateData.battleResult == MapConst.BattleResult.Failed)
            {
                m_NextStatus = MapConst.MapStatus.BattleFailed;
            }
        }

        public override void OnUpdate()
        {
            // Checked every frame. The guard in DoNext keeps this to a single request even though
            // the condition stays true.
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
