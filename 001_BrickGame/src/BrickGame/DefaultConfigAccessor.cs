using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    /// <summary>
    /// Accessor for single default values, read through DefaultConfigHelper. ConfigMgr registers it
    /// automatically.
    /// </summary>
    public class DefaultConfigAccessor : AbstractConfigAccessor
    {
        private readonly Dictionary<int, DefaultConfig> m_Dictionary = new();
        private List<DefaultConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Game_DefaultConfig.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            // The first row for each id is the one the helper getters see.
            m_ConfigData = JsonConvert.DeserializeObject<List<DefaultConfig>>(jsonStr);
            foreach (DefaultConfig config in m_ConfigData)
            {
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        /// <summary>
        /// Returns null when the id is missing. DefaultConfigHelper dereferences the result without
        /// checking it.
        /// </summary>
        public DefaultConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out DefaultConfig config);
            return config;
        }
    }
}
