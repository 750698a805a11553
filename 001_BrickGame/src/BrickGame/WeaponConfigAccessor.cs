/*
 * Loads the weapon table from JSON as a public list and id dictionary. It is not IAbsolute, so
 * ConfigMgr.Init builds it at startup. GunPartConfigCatalog uses ContainsGunKey and GetConfig to
 * attach part rows to each weapon.
 */
using System.Collections.Generic;
using Excel2Json;
using Newtonsoft.Json;

namespace BrickGame
{
    public class WeaponConfigAccessor : AbstractConfigAccessor
    {
        public Dictionary<int, WeaponConfig> m_Dictionary = new Dictionary<int, WeaponConfig>();
        public List<WeaponConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Weapon_Config.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<WeaponConfig>>(jsonStr);
            foreach (WeaponConfig config in m_ConfigData)
            {
                // A duplicate id keeps its first row in the dictionary.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public WeaponConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out WeaponConfig config);
            return config;
        }

        /// <summary>
        /// Checks the dictionary, so it reports ids as indexed, with the first row of any
        /// duplicate.
        /// </summary>
        public bool ContainsGunKey(int id)
        {
            return m_Dictionary.ContainsKey(id);
        }

        /// <summary>
        /// Returns the stored list itself, which is null before the JSON is parsed.
        /// </summary>
        public List<WeaponConfig> GetConfigList()
        {
            return m_ConfigData;
        }
    }
}
