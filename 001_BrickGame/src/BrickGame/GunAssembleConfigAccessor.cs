/*
 * Loads the gun part assembly table from JSON as a list and an id dictionary, both public. It is
 * not IAbsolute, so ConfigMgr.Init creates it eagerly. GunPartConfigCatalog reads the full list to
 * group parts by gun_id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class GunAssembleConfigAccessor : AbstractConfigAccessor
    {
        public Dictionary<int, GunAssembleConfig> m_Dictionary = new Dictionary<int, GunAssembleConfig>();
        public List<GunAssembleConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_GunAssembly_Config.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<GunAssembleConfig>>(jsonStr);
            foreach (GunAssembleConfig config in m_ConfigData)
            {
                // The dictionary keeps the first row of a repeated id; the list keeps them all.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public GunAssembleConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out GunAssembleConfig config);
            return config;
        }

        /// <summary>
        /// Returns the stored list itself, which is null until the JSON is parsed. Changes made by
        /// a caller show up in every later call.
        /// </summary>
        public List<GunAssembleConfig> GetConfigList()
        {
            return m_ConfigData;
        }
    }
}
