/*
 * Builds and owns the per-battle data objects and keeps them in step with battle events. InitData
 * initialises each object from the level list config and then registers it. The listeners added in
 * OnInit start the first stage on battle init, reset death records and load the next stage on a
 * stage change, store the measured map rectangle, and count cleared blocks.
 */
using Cysharp.Threading.Tasks;
using UniFramework;


namespace BrickGame.Battle
{
    public class BattleDataSystem : BattleDataSystemAbstract
    {
        private BattleLevelListConfig m_Config => m_Battle.Config;
        public BattleLevelData BattleLevelData { get; private set; } = new BattleLevelData();
        public BallMapData BallMapData { get; private set; } = new BallMapData();

        public BattleMapEntityData BattleMapEntityData { get; private set; } = new BattleMapEntityData();
        public BattleMapStateData BattleMapStateData { get; private set; } = new BattleMapStateData();

        public BattleFlitterData BattleFlitterData { get; private set; } = new BattleFlitterData();
        public BattleUIData BattleUIData { get; private set; } = new BattleUIData();

        #region System

        protected override void OnInit()
        {
            AddEvent();
        }

        /// <summary>
        /// Every object is initialised before any is registered. BattleLevelData and BallMapData
        /// read m_Config, which comes from the battle, so the battle's Config must be set before
        /// this runs.
        /// </summary>
        public void InitData()
        {
            BattleLevelData.InitByLevelConfig(m_Config);
            BallMapData.Init(m_Config);
            BattleFlitterData.Init();
            BattleUIData.Init();
            BattleMapStateData.Init();
            BattleMapEntityData.Init();

            AddData(BattleLevelData);
            AddData(BallMapData);
            AddData(BattleMapStateData);
            AddData(BattleFlitterData);
            AddData(BattleMapEntityData);
            AddData(BattleUIData);
        }

        #endregion

        #region 事件

        private void OnBattleInitSuccess()
        {
            BattleLevelData.StartFirstStage();
        }
        
        /// <summary>
        /// A new stage starts unfinished with no kills counted, on the stage's own map.
        /// </summary>
        private void OnBattleLevelStageChange()
        {
            BattleMapStateData.SetBattleResult(MapConst.BattleResult.NoFinish);
            BattleMapEntityData.DieItemDict.Clear();
            BattleMapEntityData.DieTypeItemDict.Clear();
            BattleMapEntityData.DieTargetGroupIdItemDict.Clear();
            BattleMapEntityData.DieBlockIdItemDict.Clear();
            ((BattleNormal)m_Battle).ChangeStage().Forget();
        }

        /// <summary>
        /// Stores the rectangle measured from the map background, which BallMapData keeps as the
        /// whole map area.
        /// </summary>
        private void OnMapBgSizeComplete(MapRectData rectData)
        {
            BallMapData.SetTotalMapRect(rectData);
        }

        /// <summary>
        /// Counts every clear event; the drop id the event carries is not used here.
        /// </summary>
        private void OnBlockClear(int dropId)
        {
            BattleFlitterData.MapBlockClearCount++;
        }

        #endregion
        
        #region Dispose

        protected override void OnDispose()
        {
        }

        #endregion

        #region 长事件

        /// <summary>
        /// These go through the base class helper, so Dispose removes all four listeners without
        /// any code here.
        /// </summary>
        private void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            AddEventListener(BattleEvent.CHANGE_LEVEL_STAGE_IN_BATTLE, OnBattleLevelStageChange);
            AddEventListener<MapRectData>(NoticeConst.MAP_BG_SIZE_COMPLETE, OnMapBgSizeComplete);
            AddEventListener<int>(NoticeConst.MAP_BLOCK_CLEAR, OnBlockClear);
        }

        #endregion
    }
}
