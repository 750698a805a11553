/*
 * Holds the map configuration for the current battle. InitSave swaps in a newly built
 * MapFullSaveConfig and registers it, and the public properties then read its parts, so they
 * depend on InitSave having run. It also resolves a map config from a level position.
 */
using System.Collections.Generic;
using UniFramework;


namespace BrickGame.Battle
{
    public class BattleConfigSystem : BattleConfigSystemAbstract
    {
        private MapFullSaveConfig m_MapFullConfig;
        private BattleLevelListConfig m_Config => m_Battle.Config;
        public MapSizeConfig MapSizeConfig => m_MapFullConfig.SizeConfig;
        public MapConstConfig MapConstConfig => m_MapFullConfig.ConstConfig;
        public List<MapPlaceConfig> MapPlaceConfig => m_MapFullConfig.PlaceConfigList;
        public List<MapEntityConfig> MapEntityConfigList => m_MapFullConfig.EntityConfigList;
        public MapWinConfig MapWinConfig => m_MapFullConfig.WinConfig;

        #region System

        protected override void OnInit()
        {

        }

        public void InitConfig()
        {
        }

        public void InitSave(MapFullSaveConfig mapFullConfig)
        {
            RemoveConfig<MapFullSaveConfig>();
            m_MapFullConfig = mapFullConfig;
            AddConfig(m_MapFullConfig);
        }

        #endregion
        
        #region 场景配置S

        /// <summary>
        /// The index is 1-based: index 1 reads map_id_array[0]. That entry is a level id, and its
        /// level config supplies the map id that is finally looked up.
        /// </summary>
        public BattleMapConfig GetMapConfigByIndex(int index)
        {
            var levelId = m_Config.map_id_array[index - 1];
            var levelConfig = ConfigMgr.BattleLevelConfigAccessor.GetConfig(levelId);
            return ConfigMgr.BattleMapConfigAccessor.GetConfig(levelConfig.map_id);
        }

        #endregion
        
        #region Destroy

        public override void Dispose()
        {
        }

        #endregion
    }
}
