/*
 * Parses the level table from JSON into a list and indexes its rows by id for GetConfig. It is
 * marked IAbsolute, so ConfigMgr only builds it the first time it is requested.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class BattleLevelConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, BattleLevelConfig> m_Dictionary = new Dictionary<int, BattleLevelConfig>();
        private List<BattleLevelConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Game_LevelConfig.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<BattleLevelConfig>>(jsonStr);
            foreach (BattleLevelConfig config in m_ConfigData)
            {
                // A duplicate id keeps its first row here.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public BattleLevelConfig GetConfig(int id)
        {
            // Returns the default value for an unknown id or before the JSON is parsed.
            m_Dictionary.TryGetValue(id, out BattleLevelConfig config);
            return config;
        }
    }
}
