/*
 * Battle scene root that builds the whole map in OnInit. It loads the saved map config, sets up
 * the camera and its shake rig, creates the scene controllers, builds the background frame and
 * ball background, and attaches the HP overlay. Last, it turns the saved entity, placement, const
 * and win configs into DTOs, registers them in the data system and hands them to the entity
 * controller. The order matters: the frame reads the ball radius from a controller created before
 * it. ReloadMap repeats only the config and entity steps.
 */
using UnityEngine;
using UniFramework;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class MapMainScene : MapSceneBase
    {
        private MapFullSaveConfig m_FullSaveConfig;

        private void Start()
        {
        }

        private void InitConfig()
        {
            var ballLayer = LayerMask.NameToLayer("Ball");
            // Balls on the same layer pass through each other; this is a global Physics2D setting.
            Physics2D.IgnoreLayerCollision(ballLayer, ballLayer, true);
            // Read on each call, so ReloadMap picks up whatever config the system holds at that
            // moment.
            m_FullSaveConfig = m_Battle.ConfigSystem.GetConfig<MapFullSaveConfig>();
        }


        private void InitData()
        {
        }
        
        protected override void OnInit()
        {
            InitConfig();
            InitData();
            InitScene();
        }

        private void InitScene()
        {
            Debug.Log("MapMainScene Init");

            InitCamera();
            // Must exist before InitBg, because the frame's bottom wall reads BallRadius from this
            // controller.
            CreateController<MapBallItemController>();
            InitBg();
            InitMapHPFollowUI(); 
            // Given the scene here; it receives map data only at the end, in InitMapEntity.
            var mapEntityCtrl = CreateController<MapEntityCtrl>();
            mapEntityCtrl.Init(this);
            // 占位
            CreateController<MapAimLineCtrl>();
            CreateController<MapBGWarningCtrl>();
            CreateController<MapBallDeathCycleController>();
            CreateController<MapCamVibrateController>();
            CreateController<MapEntityColliderCombineCtrl>();
            CreateController<MapAnimEffectSortingCtrl>();
            CreateController<MapBallColliderAnimCtrl>();
            CreateController<MapItemColliderAnimCtrl>();
            // 地图的数据
            InitMapEntity(mapEntityCtrl);
        }

        private void InitBg()
        {
            GameObject SceneRoot = new GameObject("SceneRoot");
            var sizeData = m_FullSaveConfig.SizeConfig;
            // The frame's Init sends MAP_BG_SIZE_COMPLETE before the ball background below exists.
            // That controller is therefore initialised from BallMapData's rect rather than from
            // the event.
            m_Battle.m_ResSystem.CreateBgAround(SceneRoot.transform).AddComponent<MapBGAroundController>().Init(this,
                sizeData);
            // 球
            var ballMapData = m_Battle.DataSystem.GetData<BallMapData>();
            var uiData = m_Battle.DataSystem.GetData<BattleUIData>();
               
             m_Battle.m_ResSystem.CreateBg(SceneRoot.transform).AddComponent<MapBallBackBGController>()
                 .Init(ballMapData.MapRectData, uiData);
        }

        private void InitMapEntity(MapEntityCtrl mapEntityCtrl)
        {
            MapEntityDTO mapEntityDto = new MapEntityDTO();

            // Each saved entity config and placement config is wrapped one to one.
            foreach (var data in m_FullSaveConfig.EntityConfigList)
            {
                mapEntityDto.AddData(new EntityData(data));
            }

            MapPlaceDTO mapPlaceDto = new MapPlaceDTO();
            foreach (var data in m_FullSaveConfig.PlaceConfigList)
            {
                mapPlaceDto.AddPlaceData(new PlaceData(data));
            }

            MapConstDTO mapConstDto = new MapConstDTO();
            mapConstDto.Init(m_FullSaveConfig.ConstConfig);
            
            MapWinDTO mapWinDTO = new MapWinDTO();
            // The win DTO is built from the placement DTO, so placements must be filled first.
            mapWinDTO.Init(m_FullSaveConfig.WinConfig, mapPlaceDto);

            // The DTOs go into the data system before the entity controller receives them.
            m_Battle.DataSystem.AddData(mapEntityDto);
            m_Battle.DataSystem.AddData(mapPlaceDto);
            m_Battle.DataSystem.AddData(mapConstDto);
            m_Battle.DataSystem.AddData(mapWinDTO);

            mapEntityCtrl.InitData(mapEntityDto, mapPlaceDto, mapConstDto,
                m_FullSaveConfig.SizeConfig.BattleHeight);

            // 通知道具实例已创建
            OnEntityInitComplete();
        }

        /// <summary>
        /// Swaps in the map of the config now held, keeping the scene, walls and camera.
        /// </summary>
        public void ReloadMap()
        {
            // Adds fresh DTOs to the data system and hands them to the existing entity controller.
            InitConfig();
            InitMapEntity(GetController<MapEntityCtrl>());
        }

        private void OnEntityInitComplete()
        {
        }

        private void InitCamera()
        {
            MapCamera = Camera.main.gameObject.AddComponent<MapCamera>();
            
            var path = DefaultConfigHelper.GetCameraVibratePath();
            MapCamera.InitVibrate(path);
        }

        private void InitMapHPFollowUI()
        {
            var obj= m_Battle.m_ResSystem.CreateMapHPFollowUI();
            // Scaled by 0.01 on all axes, so one unit of the overlay's layout spans a hundredth of
            // a world unit.
            obj.transform.localScale = Vector3.one * 0.01f;
            GameObjectUtil.SetParent(obj, this.gameObject);
            var followMap = obj.GetComponent<MapHPFollowUI>();
            followMap.Init(m_Battle, this);
            // The hurt and heal show managers belong to the HP overlay and are registered as scene
            // controllers, so GetController can find them by type.
            AddController<MapHpUIHurtShowManager>(followMap.MapHpUIHurtShowManager);
            AddController<MapHpUIHealShowManager>(followMap.MapHpUIHealShowManager);
        }

        #region Unity

        private void OnDestroy()
        {
            DoDispose();
        }

        #endregion

        #region Private Methods

        private void DoDispose()
        {
            if (m_Physics2dUpdater != null)
            {
                // Destroys the whole updater object. Only the MapCamera component is destroyed, so
                // the main camera object stays.
                Destroy(m_Physics2dUpdater.gameObject);
            }

            if (MapCamera != null)
            {
                Destroy(MapCamera);
            }
        }

        #endregion
    }
}
