/*
 * Parses the item group table from JSON into a list and an id dictionary. It is marked IAbsolute,
 * so ConfigMgr creates it on first request. ItemConfigHelper reads the full list to group rows by
 * group_id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class ItemGroupConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, ItemGroupConfig> m_Dictionary = new Dictionary<int, ItemGroupConfig>();
        private List<ItemGroupConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_itemgroup_config.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<ItemGroupConfig>>(jsonStr);
            foreach (ItemGroupConfig config in m_ConfigData)
            {
                // Only the first row per id is kept in the dictionary.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public ItemGroupConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out ItemGroupConfig config);
            return config;
        }

        /// <summary>
        /// Returns the stored list itself, which is null before the JSON is parsed.
        /// ItemConfigHelper iterates it directly.
        /// </summary>
        public List<ItemGroupConfig> GetConfigList()
        {
            return m_ConfigData;
        }
    }
}
