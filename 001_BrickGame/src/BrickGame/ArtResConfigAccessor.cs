/*
 * Reads the art resource table from the JSON at the key GetAssetKey returns, keeps its rows as a
 * list and indexes them by id. It is not marked IAbsolute, so ConfigMgr.Init builds and registers
 * it at startup.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrickGame
{
    public class ArtResConfigAccessor : AbstractConfigAccessor
    {
        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return "Assets/Res/Config/Json/DB_Art_ResList.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<ArtResConfig>>(jsonStr);
            foreach (ArtResConfig config in m_ConfigData)
            {
                // TryAdd keeps the first row for a repeated id; later rows with that id stay only
                // in the list.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public ArtResConfig GetConfig(int id)
        {
            // An unknown id leaves config at its default value, which is returned unchanged.
            m_Dictionary.TryGetValue(id, out ArtResConfig config);
            return config;
        }

        private Dictionary<int, ArtResConfig> m_Dictionary = new();
        private List<ArtResConfig> m_ConfigData;
    }
}
