/*
 * Parses the tool table from JSON and indexes its rows by id. It is marked IAbsolute, so ConfigMgr
 * creates it the first time it is requested, not in Init.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class ToolConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, ToolConfig> m_Dictionary = new Dictionary<int, ToolConfig>();
        private List<ToolConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_ToolConfig.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<ToolConfig>>(jsonStr);
            foreach (ToolConfig config in m_ConfigData)
            {
                // TryAdd leaves the first row of a duplicate id in place.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public ToolConfig GetConfig(int id)
        {
            // Returns the default value when the id is absent.
            m_Dictionary.TryGetValue(id, out ToolConfig config);
            return config;
        }
    }
}
