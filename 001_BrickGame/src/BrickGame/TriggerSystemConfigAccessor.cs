/*
 * Loads the trigger system table from JSON into a list and an id dictionary for GetConfig. It is
 * marked IAbsolute, so ConfigMgr builds it on first use rather than in Init.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class TriggerSystemConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, TriggerSystemConfig> m_Dictionary = new Dictionary<int, TriggerSystemConfig>();
        private List<TriggerSystemConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Trigger_System.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<TriggerSystemConfig>>(jsonStr);
            foreach (TriggerSystemConfig config in m_ConfigData)
            {
                // The first row for each id wins; later duplicates are left out of the dictionary.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public TriggerSystemConfig GetConfig(int triggerSystemId)
        {
            // An unknown triggerSystemId yields the default value.
            m_Dictionary.TryGetValue(triggerSystemId, out TriggerSystemConfig config);
            return config;
        }
    }
}
