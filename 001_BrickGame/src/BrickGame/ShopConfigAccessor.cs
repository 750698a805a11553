/*
 * Loads the shop table from JSON and indexes its rows by id for GetConfig. It is marked IAbsolute,
 * so ConfigMgr builds it on first use.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class ShopConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, ShopConfig> m_Dictionary = new();
        private List<ShopConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_shopConfig.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<ShopConfig>>(jsonStr);
            foreach (ShopConfig config in m_ConfigData)
            {
                // Dictionary.Add throws ArgumentException when an id repeats, which stops the rest
                // of the rows from being indexed.
                m_Dictionary.Add(config.id, config);
            }
        }

        public ShopConfig GetConfig(int id)
        {
            // Returns the default value for an unknown id.
            m_Dictionary.TryGetValue(id, out ShopConfig config);
            return config;
        }
    }
}
