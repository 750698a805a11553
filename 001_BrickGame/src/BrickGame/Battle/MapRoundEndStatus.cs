/*
 * Settles a round once the balls have stopped. It checks for a win and adds the round's
 * destroyed-block count to the level data. If the result is already decided it jumps straight to
 * BattleFinish. Otherwise, after the refresh logic reports that animations have finished, it moves
 * the map entities down: by a configured count when a speed-up is needed, or by one line. The
 * move's callback re-checks for failure and win, then advances to RoundStartBuff, or to
 * BattleFinish if the result changed.
 */
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapRoundEndStatus : MapBaseStatus
    {
        private BattleLevelData m_LevelData;
        private BattleMapEntityData m_EntityData;
        private BattleMapStateData m_MapStateData;
        private BattleResultCheckLogic m_ResultCheckLogic;
        
        private MapEntityCtrl m_EntityCtrl;

        /// <summary>
        /// Reset in every OnEnter because both paths below may set it to BattleFinish.
        /// </summary>
        private MapConst.MapStatus m_NextStatus = MapConst.MapStatus.RoundStartBuff;
        public override MapConst.MapStatus Status => MapConst.MapStatus.RoundEnd;

        private int m_SpeedMoveDownCount = 1;
        
        public override MapConst.MapStatus GetNextStatus()
        {
            return m_NextStatus;
        }

        public override void OnEnter()
        {
            Clear();
            // The speed-up move count is read on each entry.
            m_SpeedMoveDownCount = DefaultConfigHelper.GetMapEntitySpeedUpMoveDownCount();
            m_NextStatus = MapConst.MapStatus.RoundStartBuff;
            m_LevelData = Battle.DataSystem.GetData<BattleLevelData>();
            m_EntityData = Battle.DataSystem.GetData<BattleMapEntityData>();
            m_MapStateData = Battle.DataSystem.GetData<BattleMapStateData>();
            m_ResultCheckLogic = Battle.GetLogic<BattleResultCheckLogic>();
            m_EntityCtrl = Battle.BattleScene.GetController<MapEntityCtrl>();
            
            m_ResultCheckLogic.CheckWin();
            
            //检测方块死亡数量
            m_LevelData.AddDieBlockCount(m_EntityData.RoundDieCount); 
            // A win found by the check above skips the move-down entirely.
            if (m_MapStateData.battleResult != MapConst.BattleResult.NoFinish)
            {
                m_NextStatus = MapConst.MapStatus.BattleFinish;
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
                return;
            }
            // Evaluated now, before the animation wait, so the choice reflects the entity state at
            // round end.
            bool needSpeedUp = NeedSpeedUp();
            // Used as the move callback on both paths, so failure is checked only after the
            // entities have moved.
            void RoundEndFinished()
            {
                m_ResultCheckLogic.CheckFailed();
                m_ResultCheckLogic.CheckWin();
                // Either check may set a result, and both lead to BattleFinish.
                if (m_MapStateData.battleResult != MapConst.BattleResult.NoFinish)
                {
                    m_NextStatus = MapConst.MapStatus.BattleFinish;
                }
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
            }
            
            Battle.GetLogic<BattleRefreshLogic>().RunOnWaitAnimFinished(() =>
            {
                if (needSpeedUp)
                {
                    GameEvent.Send(BattleEventEntity.s_OnMoveDownSpeedUpRequire, new MapEntityMoveDownSpeedUpData()
                    {
                        moveDownCount = m_SpeedMoveDownCount,
                        callBack = RoundEndFinished,
                    });
                }
                else
                {
                    GameEvent.Send(BattleEventEntity.s_OnMoveDownRequire, new MapEntityMoveDownOneLineData()
                    {
                        callBack = RoundEndFinished,
                    });
                }
            }, 0.05f).Forget();
        }

        private bool NeedSpeedUp()
        {
            // A speed-up is needed only when no entities are queued to be added ahead and no valid
            // attack target exists, counting entities still being created. The string argument is
            // passed as it stands.
            return m_EntityCtrl.AheadAddMapDto.Data.Count <= 0 && !m_EntityCtrl.CheckAttackValidTargetIncludeCreating(
                "ignore_allcleaer");
        }

        public override void OnExit()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void Clear()
        {
        }
    }
}
