/*
 * Status entered on defeat. After a fixed wait from entry it sends MAP_BATTLE_FINISH with the
 * battle result exactly once. A MAP_FAIL_RECOVER event, heard only while this status is active,
 * advances to BattleRecover.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBattleFailedStatus : MapBaseStatus
    {
        private float m_EnterTime;
        /// <summary>
        /// Read once at construction, so later config changes do not affect this instance.
        /// </summary>
        private readonly float m_WaitTime = DefaultConfigHelper.GetMapEntityMoveTime();
        private BattleMapStateData m_MapStateData;
        /// <summary>
        /// Never changes from BattleRecover.
        /// </summary>
        private MapConst.MapStatus m_NextStatus = MapConst.MapStatus.BattleRecover;
        private bool m_HadSendFailedStatus;
        public override MapConst.MapStatus Status => MapConst.MapStatus.BattleFailed;

        public override MapConst.MapStatus GetNextStatus()
        {
            return m_NextStatus;
        }

        public override void OnEnter()
        {
            // Reset on every entry so each defeat reports the finish once.
            m_HadSendFailedStatus = false;
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
            m_EnterTime = Time.time;
            
            GameEvent.AddEventListener(BattleEvent.MAP_FAIL_RECOVER, OnMapFailRecover);
        }

        private void OnMapFailRecover()
        {
            m_NextStatus = MapConst.MapStatus.BattleRecover;
            GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
        }

        public override void OnUpdate()
        {
            if (m_HadSendFailedStatus) return;
            // Example: entered at 10 s with a 0.5 s wait, the finish is sent on the first frame
            // after 10.5 s. The flag then stops repeats.
            if (Time.time > m_EnterTime + m_WaitTime)
            {
                m_HadSendFailedStatus = true;
                GameEvent.Send(NoticeConst.MAP_BATTLE_FINISH, m_MapStateData.battleResult);
            }
        }

        public override void OnExit()
        {
            GameEvent.RemoveEventListener(BattleEvent.MAP_FAIL_RECOVER, OnMapFailRecover);
        }
    }
}
