/*
 * Builds the standard battle on top of BattleBase, filling the config and data steps with its own
 * systems. CreateBattleScene loads the map config, creates the extra systems, the logics and the
 * event handles, spawns the map scene object, shows the battle view and finally sends
 * ON_BATTLE_INIT_SUCCESS. The current map is picked by the level index held in the data system.
 * ChangeStage uses the same loading path to swap maps inside a running battle, and OnDispose
 * closes the view and releases the handles, systems and logics.
 */
using Cysharp.Threading.Tasks;
using DORMETRO.MapMaker;
using UnityEngine;
using UniFramework;
using static UniFramework.GameModule;


namespace BrickGame.Battle
{
    public class BattleNormal : BattleBase
    {

        private BattleFullLevelConfig m_Config;

        /// <summary>
        /// Caches Config on first read. If it is read before Create sets Config, it returns null
        /// and caches nothing, so a later read tries again.
        /// </summary>
        public BattleFullLevelConfig FullLevelConfig
        {
            get { return m_Config ?? (m_Config = Config); }
        }

        private BattleConfigSystem m_ConfigSystem;
        public override IBattleConfigSystem ConfigSystem => m_ConfigSystem;

        private BattleDataSystem m_DataSystem;
        public override IBattleDataSystem DataSystem => m_DataSystem;

        protected override void OnInit()
        {
        }

        protected override void InitConfig()
        {
            // Created through CreateSystem, so it can also be found with GetSystem; its InitConfig
            // runs after the system's Init.
            m_ConfigSystem = this.CreateSystem<BattleConfigSystem>();
            m_ConfigSystem.InitConfig();
        }

        protected override void InitData()
        {
            m_DataSystem = this.CreateSystem<BattleDataSystem>();
            m_DataSystem.InitData();
        }

        protected override async UniTask CreateBattleScene()
        {
            // The map config and save config are loaded before any extra system, logic, handle or
            // scene is created.
            await LoadMapConfig();
            InitExtraSystem();
            // Logics are created before event handles, so every logic already exists when a handle
            // registers.
            InitLogic();
            InitEventHandle();

            // The scene object is made only after all systems, logics and handles exist, and its
            // Init receives this battle.
            GameObject sceneObject = new GameObject("MapMainScene");
            BattleScene = sceneObject.AddComponent<MapMainScene>();
            await BattleScene.Init(this);

            // Awaited, so ON_BATTLE_INIT_SUCCESS is sent only after the view is shown.
            await UI.ShowUIAsyncAwait<BattleViewNormal>(new BattleViewData
            {
                battle = this,
                battleScene = BattleScene
            });

            GameEvent.Send(BattleEvent.ON_BATTLE_INIT_SUCCESS);
        }

        private void InitExtraSystem()
        {
            this.CreateSystem<BattleStatusSystem>();
            this.CreateSystem<MapEffectTriggerContainer>();
        }

        private void InitEventHandle()
        {
            this.CreateEventHandle<BattleEventHandleData>();
            this.CreateEventHandle<BattleEventHandleAnim>();
            this.CreateEventHandle<BattleEventHandleMapScene>();
            this.CreateEventHandle<BattleEventHandleEntity>();
            this.CreateEventHandle<BattleEventHandleBall>();
            this.CreateEventHandle<BattleEventHandleAim>();
            this.CreateEventHandle<BattleEventHandleFlow>();
            this.CreateEventHandle<BattleEventHandleUI>();
            this.CreateEventHandle<BattleEventHandleCombo>();
        }

        private void InitLogic()
        {
            // Creation order here is also the per-frame update order for the logics that implement
            // IUpdateLogic.
            this.CreateLogic<MapAnimLogic>();
            
            this.CreateLogic<BattleRecoverFlowLogic>();
            this.CreateLogic<BattleWinFlowLogic>();
            this.CreateLogic<BattleResultCheckLogic>();
            

            this.CreateLogic<MapEntityMoveLogic>();
            this.CreateLogic<MapEntityRemoveLogic>();
            this.CreateLogic<MapEntityDynamicHPLogic>();
            this.CreateLogic<MapEntityLogic>();
            
            this.CreateLogic<MapBallLogic>();


            this.CreateLogic<MapAimLogic>();
            this.CreateLogic<BattleShotLogic>();

            this.CreateLogic<BattleRefreshLogic>();

            this.CreateLogic<BattleComboLogic>();

            this.CreateLogic<BattleComboLogic>();
            this.CreateLogic<BattleSpeedUpLogic>();
            this.CreateLogic<BattleStatusLogic>();

        }

        /// <summary>
        /// The resource system loads this map's config and then builds the full save config for the
        /// same map, which goes to the config system.
        /// </summary>
        private async UniTask LoadMapConfig()
        {
            var mapConfig = GetCurrentMapConfig();
            
            await m_ResSystem.InitConfig(mapConfig);

            MapFullSaveConfig saveConfig = await m_ResSystem.CreateMapFullSaveConfig(mapConfig);
            m_ConfigSystem.InitSave(saveConfig);
        }

        /// <summary>
        /// Loads the current stage's map into the running scene, hands the logics its data and
        /// starts it again from Prepare.
        /// </summary>
        public async UniTask ChangeStage()
        {
            // Yields first, so ChangeStage hands control back to its caller before any loading
            // starts.
            await UniTask.Yield();
            await LoadMapConfig();
            // Drops the old stage's entity, place, const and win data before the scene reloads the
            // map.
            m_DataSystem.RemoveData<MapEntityDTO>();
            m_DataSystem.RemoveData<MapPlaceDTO>();
            m_DataSystem.RemoveData<MapConstDTO>();
            m_DataSystem.RemoveData<MapWinDTO>();
            ((MapMainScene)BattleScene).ReloadMap();
            // After the reload, the ball, shot, speed-up and dynamic-HP logics get their success
            // hook first, and then the result-check and status logics get their finished hook.
            GetLogic<MapBallLogic>().OnBattleInitSuccess();
            GetLogic<BattleShotLogic>().OnBattleInitSuccess();
            GetLogic<BattleSpeedUpLogic>().OnBattleInitSuccess();
            GetLogic<MapEntityDynamicHPLogic>().OnBattleInitSuccess();
            GetLogic<BattleResultCheckLogic>().OnBattleInitFinished();
            GetLogic<BattleStatusLogic>().OnBattleInitFinished();
        }

        public override BattleMapConfig GetCurrentMapConfig()
        {
            // For example, a current level index of 2 selects the config system's map at index 2.
            int levelIndex = m_DataSystem.BattleLevelData.GetCurLevelIndex();
            return m_ConfigSystem.GetMapConfigByIndex(levelIndex);
        }



        protected override void OnDispose()
        {
            // The view is closed first, and then handles, systems and logics are disposed in that
            // order.
            UI.CloseUI<BattleViewNormal>();
            RemoveAllEventHandle();
            RemoveAllSystem();
            RemoveAllLogic();
        }
    }

}
