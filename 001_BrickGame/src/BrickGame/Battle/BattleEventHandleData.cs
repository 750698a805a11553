/*
 * Keeps battle state data in step with the status machine. All data objects are fetched on
 * entering Prepare, so Prepare must be entered before any other event reaches this handler, or the
 * cached fields are null. BattleStart seeds the ball counts and notifies the level table.
 * RoundStart and WaitForShot reset the recover flag, which a ball-recover event sets.
 * BattleRecover counts one recovery and marks the result unfinished. Leaving RoundStart stores the
 * combo count in the state before the per-round entity data is cleared.
 */
using cfg;
using cfg.Enums;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleData : BattleEventHandle<BattleEventHandleData>
    {
        BattleMapStateData m_MapStateData;
        BattleMapEntityData m_MapEntityData;
        BattleLevelData m_LevelData;
        MapConstDTO m_ConstData;
        BattleFlitterData m_FlitterData;

        protected override void OnInit()
        {
        }

        void OnBattlePrepare()
        {
            m_MapEntityData = m_Battle.DataSystem.GetData<BattleMapEntityData>();
            m_MapStateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
            m_LevelData = m_Battle.DataSystem.GetData<BattleLevelData>();
            m_ConstData = m_Battle.DataSystem.GetData<MapConstDTO>();
            m_FlitterData = m_Battle.DataSystem.GetData<BattleFlitterData>();
        }

        void OnBattleStart()
        {
            // The base ball count comes from the map constants and the extra balls from the level
            // data, and the two are stored in separate fields.
            m_MapStateData.BallNum = m_ConstData.BallNum;
            m_MapStateData.ExtraBallNum = m_LevelData.GetExtraBallNum();
            DataManager.BattleDataTable.OnLevelEnter();
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            switch (status)
            {
                case MapConst.MapStatus.Prepare:
                    OnBattlePrepare();
                    break;
                case MapConst.MapStatus.BattleStart:
                    OnBattleStart();
                    break;
                case MapConst.MapStatus.RoundStart:
                case MapConst.MapStatus.WaitForShot:
                    m_MapStateData.BallNeedRecover = false;
                    break;
                case MapConst.MapStatus.BattleRecover:
                    // This counter is what BattleRecoverFlowLogic later passes to the recover
                    // window as recoverCount.
                    m_FlitterData.ReCoverCount++;
                    m_MapStateData.battleResult = MapConst.BattleResult.NoFinish;
                    break;
            }
        }

        void OnBattleStatusExit(MapConst.MapStatus status)
        {
            switch (status)
            {
                // Leaving BattleStart calls the same RoundStartClear as leaving RoundStart,
                // without storing a combo count first.
                case MapConst.MapStatus.BattleStart:
                    m_MapEntityData.RoundStartClear();
                    break;
                case MapConst.MapStatus.RoundStart:
                    // The combo count is read from the entity data before RoundStartClear is
                    // called on that same data; swapping the two would read it after the clear.
                    m_MapStateData.RefreshRoundComboCount(m_MapEntityData.GetComboNum());
                    m_MapStateData.OnRoundStart();

                    m_MapEntityData.RoundStartClear();
                    break;
            }
        }
 


        void OnMapEntityMoveAniTimeChange(float endTime)
        {
            m_MapStateData.SetBlockAnimMoveEndTime(endTime);
        }

        void OnBallRecover()
        {
            m_MapStateData.BallNeedRecover = true;
        }


        void OnNeedClearFrame()
        {
            m_MapEntityData.ClearFrame();
        }

        protected override void AddEvent()
        {
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED, OnBattleStatusExit);
            AddEventListener<float>(BattleEventEntity.s_AddMapEntityMoveAniTime, OnMapEntityMoveAniTimeChange);
            AddEventListener(NoticeConst.MAP_BALL_RECOVER,OnBallRecover);
            AddEventListener(BattleEventMapScene.MAP_CLEAR_FRAME_DATA, OnNeedClearFrame);
        }
    }
}
