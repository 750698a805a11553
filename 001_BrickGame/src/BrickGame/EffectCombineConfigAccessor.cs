/*
 * Parses the effect combination table from JSON and indexes its rows by id. It is marked
 * IAbsolute, so ConfigMgr builds it on first use instead of in Init.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class EffectCombineConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, EffectCombineConfig> m_Dictionary = new Dictionary<int, EffectCombineConfig>();
        private List<EffectCombineConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_EffectCombine.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<EffectCombineConfig>>(jsonStr);
            foreach (EffectCombineConfig config in m_ConfigData)
            {
                // Later rows that repeat an id are left out of the dictionary; the first one is
                // kept.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public EffectCombineConfig GetConfig(int id)
        {
            // Returns the default value for an id that is absent or before the JSON is parsed.
            m_Dictionary.TryGetValue(id, out EffectCombineConfig config);
            return config;
        }
    }
}
