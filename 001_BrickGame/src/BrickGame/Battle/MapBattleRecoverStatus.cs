/*
 * Status that revives play after a failure. On entry it asks the map entities to move up by the
 * configured count. The move's callback refreshes the HP UI and arms a per-frame check, which asks
 * once to advance to RoundStart after the block move animation end time has passed.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBattleRecoverStatus : MapBaseStatus
    {
        private BattleMapStateData m_MapStateData;
        private bool m_HadRequireNext;
        private bool m_NeedCheckNext;

        public override MapConst.MapStatus Status => MapConst.MapStatus.BattleRecover;

        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.RoundStart;
        }

        public override void OnEnter()
        {
            m_HadRequireNext = false;
            // Both flags are reset on every entry, so the check waits for this entry's own move
            // callback.
            m_NeedCheckNext = false;
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
            
            GameEvent.Send(BattleEventEntity.s_OnMoveUpRequire, new MapEntityMoveUpOneLineData()
            {
                count = DefaultConfigHelper.GetMapEntityMoveUpCount(),
                callBack = () =>
                {
                    GameEvent.Send(BattleEventEntity.MAP_FRESH_HPUI);
                    // Only after this callback runs does OnUpdate start comparing against the
                    // animation end time.
                    m_NeedCheckNext = true;
                }
            });
        }

        public override void OnUpdate()
        {
            // Both conditions are needed: the callback may run before the end time has passed.
            if(m_NeedCheckNext && Time.time > m_MapStateData.BlockAnimMoveEndTime)
            {
                DoNext();
            }
        }

        private void DoNext()
        {
            if (m_HadRequireNext) return;
            m_HadRequireNext = true;
            m_NeedCheckNext = false;
            GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
        }

        public override void OnExit()
        {
        }
    }
}
