/*
 * Holds the target system table parsed from JSON as a list and as an id dictionary for GetConfig.
 * It is marked IAbsolute, so ConfigMgr builds and registers it on first request.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class TargetSystemConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, TargetSystemConfig> m_Dictionary = new Dictionary<int, TargetSystemConfig>();
        private List<TargetSystemConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Target_System.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<TargetSystemConfig>>(jsonStr);
            foreach (TargetSystemConfig config in m_ConfigData)
            {
                // A repeated id keeps its first row; later ones are skipped.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public TargetSystemConfig GetConfig(int id)
        {
            // An id not in the table, or a call before parsing, returns the default value.
            m_Dictionary.TryGetValue(id, out TargetSystemConfig config);
            return config;
        }
    }
}
