/*
 * Drives the map entity logic from battle events: init, status changes, move requests, removals,
 * collider destruction and two GM commands. Move-request payloads carry their callbacks, which go
 * straight to MapEntityMoveLogic. The GM commands wait for map animations, remove every entity and
 * refresh the map. They then request BattleFinish if a result is set, or ask for a speed-up check
 * if not. The win command repeats this until a result is set. m_MapStateData is fetched only on
 * init success, so the GM paths need that event to have fired.
 */
using System;
using System.Collections.Generic;
using cfg;
using cfg.Enums;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BrickGame.Battle
{
    public class BattleEventHandleEntity : BattleEventHandle<BattleEventHandleEntity>
    {
        MapEntityLogic m_MapEntityLogic;
        MapEntityDynamicHPLogic m_MapEntityDynamicHPLogic;
        MapEntityMoveLogic m_MapEntityMoveLogic;
        MapEntityRemoveLogic m_MapEntityRemoveLogic;
        BattleMapStateData m_MapStateData;
        BattleRefreshLogic m_RefreshLogic;
    

        protected override void OnInit()
        {
            m_MapEntityLogic = m_Battle.GetLogic<MapEntityLogic>();
            m_MapEntityDynamicHPLogic = m_Battle.GetLogic<MapEntityDynamicHPLogic>();
            m_MapEntityMoveLogic = m_Battle.GetLogic<MapEntityMoveLogic>();
            m_MapEntityRemoveLogic = m_Battle.GetLogic<MapEntityRemoveLogic>();
            m_RefreshLogic = m_Battle.GetLogic<BattleRefreshLogic>();
        }

        void OnBattleInitSuccess()
        {
            m_MapEntityLogic.OnBattleInitSuccess();
            m_MapEntityDynamicHPLogic.OnBattleInitSuccess();
            m_MapEntityMoveLogic.OnBattleInitSuccess();
            m_MapEntityRemoveLogic.OnBattleInitSuccess();
            m_MapStateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            switch (status)
            {
                case MapConst.MapStatus.Prepare:
                    // The returned UniTask is not awaited; Forget lets the slow-down run on its
                    // own while status handling returns.
                    m_MapEntityMoveLogic.FirstEntitySpeedDown().Forget();
                    break;
                case MapConst.MapStatus.RoundEnd:
                    m_MapEntityDynamicHPLogic.GenRoundDps();
                    break;
            }
        }

        void OnBattleStatusExited(MapConst.MapStatus status)
        {
       
            if (status == MapConst.MapStatus.WaitForShot)
                OnNeedClearFrame();
        }

        void OnNeedClearFrame() {
              m_MapEntityLogic.ClearFrame();
        }
        void OnItemColliderDestroy(MapItemCollider itemCollider)
        {
            // Sends the destroyed collider back out as a RunDestroyAnim event, which the animation
            // handler listens for with a MapItem payload.
            UniFramework.GameEvent.Send(BattleEventAnim.RunDestroyAnim, itemCollider);
        }

        void OnMoveUpRequire(MapEntityMoveUpOneLineData data)
        {
          // Move-up passes the requested line count with the callback. Move-down passes only its
          // callback. Speed-up adds a step callback and a move-down count.
          m_MapEntityMoveLogic.EntityMoveUp(data.count,data.callBack);
        }

        void OnMoveDownRequire(MapEntityMoveDownOneLineData data)
        {
            m_MapEntityMoveLogic.RunMoveDownOneLine(data.callBack);
        }

        void OnMoveDownSpeedUpRequire(MapEntityMoveDownSpeedUpData data)
        {
            m_MapEntityMoveLogic.RunMoveDownSpeedUp(data.callBack, data.callBackStep, data.moveDownCount);
        }

        void OnMapEntityRemove(List<string> placeIdList)
        {
            m_MapEntityRemoveLogic.RemoveEntityList(placeIdList);
        }

        async void OnGMClearAll()
        {
            // Being async void, this listener returns to the event sender without waiting for the
            // clear, which runs after the animation wait with a 0.05 argument.
            await  m_RefreshLogic.RunOnWaitAnimFinished(ClearMapEntity, 0.05f);
       
        }

        void ClearMapEntity()
        {
            m_MapEntityRemoveLogic.ClearAll();
            // A MAP_REFRESH sent with no argument makes the flow handler update the map, run
            // CheckWin and clear frame data. The result tested below is read only after that.
            GameEvent.Send(BattleEventMapScene.MAP_REFRESH);
      
            // With no argument, MAP_CHECK_SPEED_UP reaches the flow handler's overload that passes
            // a null callback.
            if (m_MapStateData.battleResult != MapConst.BattleResult.NoFinish)
            {
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_TARGET_STATUS,MapConst.MapStatus.BattleFinish);
            }
            else
            {
                GameEvent.Send(NoticeConst.MAP_CHECK_SPEED_UP);
            }
       
        }

        async void OnGMBattleWin()
        {
            await m_RefreshLogic.RunOnWaitAnimFinished(ClearMapEntityUntilFinished,0.05f);
        }

        /// <summary>
        /// Each pass clears and refreshes, then schedules another pass after the next animation
        /// wait for as long as the result stays NoFinish.
        /// </summary>
        async void ClearMapEntityUntilFinished()
        {
            ClearMapEntity();
        
            if (m_MapStateData.battleResult == MapConst.BattleResult.NoFinish)
            {
                await m_RefreshLogic.RunOnWaitAnimFinished(ClearMapEntityUntilFinished,0.05f);
            }
        }
   

        protected override void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED,OnBattleStatusExited);
            AddEventListener<MapEntityMoveDownOneLineData>(BattleEventEntity.s_OnMoveDownRequire, OnMoveDownRequire);
            AddEventListener<MapEntityMoveDownSpeedUpData>(BattleEventEntity.s_OnMoveDownSpeedUpRequire,
                OnMoveDownSpeedUpRequire);
            AddEventListener<MapEntityMoveUpOneLineData>(BattleEventEntity.s_OnMoveUpRequire, OnMoveUpRequire);
            AddEventListener<List<string>>(BattleEventEntity.MAP_ENTITY_REMOVE, OnMapEntityRemove);
            AddEventListener<MapItemCollider>(BattleEventEntity.s_OnItemColliderDestroy, OnItemColliderDestroy);
            AddEventListener(BattleEventMapScene.MAP_CLEAR_FRAME_DATA, OnNeedClearFrame);
            AddEventListener(BattleEvent.s_GM_CLEAR_ALL, OnGMClearAll);
            AddEventListener(BattleEvent.s_GM_BATTLE_WIN, OnGMBattleWin);
        }
    }
}
