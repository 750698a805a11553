using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    /// <summary>
    /// Accessor for the winning-streak buff table. It implements IAbsolute, so ConfigMgr does not
    /// auto-register it.
    /// </summary>
    public class ContinueWinBuffConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, ContinueWinBuffConfig> m_Dictionary = new Dictionary<int, ContinueWinBuffConfig>();
        private List<ContinueWinBuffConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_ContinueBuff_Config.json";
        }

        protected override void OnReadSucceed(string jsonStr)
        {
            // Rows are indexed by id. TryAdd keeps the first row when an id repeats.
            m_ConfigData = JsonConvert.DeserializeObject<List<ContinueWinBuffConfig>>(jsonStr);
            foreach (ContinueWinBuffConfig config in m_ConfigData)
            {
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        /// <summary>
        /// Returns null when the id has no row.
        /// </summary>
        public ContinueWinBuffConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out ContinueWinBuffConfig config);
            return config;
        }
    }
}
