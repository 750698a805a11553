/*
 * Passes init and status events to the speed-up logic, and init success also to the animation
 * logic. It positions the map camera when the map background size is reported. The camera is
 * centred on the rect's centre at z 0 and sized by the rect's width and height.
 */
using cfg;
using cfg.Enums;
using DG.Tweening;
using Sirenix.Utilities;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleMapScene : BattleEventHandle<BattleEventHandleMapScene>
    {
        private MapAnimLogic m_MapAnimLogic;
        private BattleSpeedUpLogic m_SpeedUpLogic;

        /// <summary>
        /// Read through the battle on every access rather than cached, so it always reflects the
        /// scene the battle holds at that moment.
        /// </summary>
        private MapSceneBase m_Scene => m_Battle.BattleScene;

        protected override void OnInit()
        {
            m_MapAnimLogic = m_Battle.GetLogic<MapAnimLogic>();
            m_SpeedUpLogic = m_Battle.GetLogic<BattleSpeedUpLogic>();
        }

        void OnBattleInitSuccess()
        {
            m_MapAnimLogic.OnBattleInitSuccess();
            m_SpeedUpLogic.OnBattleInitSuccess();
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            m_SpeedUpLogic.OnBattleStatusChange(status);
        }

        void OnBattleStatusExit(MapConst.MapStatus status)
        {
            m_SpeedUpLogic.OnBattleStatusExit(status);
        }

        void OnRefreshMapBgSize(MapRectData rectData)
        {
            RefreshMapBgSize(rectData);
        }

        void RefreshMapBgSize(MapRectData rectData = null)
        {
            // With no rect supplied, the current MapRectData from the data system is used.
            // OnRefreshMapBgSize passes the event payload, so this fallback applies only when that
            // payload is null.
            if (rectData == null)
            {
                rectData = m_Battle.DataSystem.GetData<MapRectData>();
            }

            var cameraPos = new Vector3(rectData.centerX, rectData.centerY, 0);
            m_Scene.MapCamera.InitPosition(cameraPos, rectData.width, rectData.height);
        }

        protected override void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            AddEventListener<MapRectData>(NoticeConst.MAP_BG_SIZE_COMPLETE, OnRefreshMapBgSize);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED, OnBattleStatusExit);
        }
    }
}
