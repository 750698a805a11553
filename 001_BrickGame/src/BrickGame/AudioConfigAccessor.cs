/*
 * Holds the audio table parsed from JSON as a list and an id-keyed dictionary, and offers two
 * lookups: by id through the dictionary, or by res_name through a scan of the list. Because it is
 * marked IAbsolute, ConfigMgr builds and initializes it on the first GetConfigAccessor call for
 * this type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class AudioConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, AudioConfig> m_Dictionary = new Dictionary<int, AudioConfig>();
        private List<AudioConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Audio_Config.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<AudioConfig>>(jsonStr);
            foreach (AudioConfig config in m_ConfigData)
            {
                // For a duplicate id the first row stays in the dictionary and later ones are left
                // out.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public AudioConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out AudioConfig config);
            return config;
        }

        /// <summary>
        /// The row whose res_name is the key, as the click sounds name it; null when there is none.
        /// </summary>
        public AudioConfig GetConfig(string resName)
        {
            // Also returns null before any JSON is parsed, since m_ConfigData is still null; Find
            // scans in file order, so a repeated name resolves to its earliest row.
            return m_ConfigData?.Find(config => config.res_name == resName);
        }
    }
}
