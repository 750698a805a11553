/*
 * Keeps the avatar resource rows parsed from JSON, both as a list and indexed by id for GetConfig.
 * It is marked IAbsolute, so ConfigMgr creates it lazily on first request, not in Init.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrickGame
{
    public class AvatarResConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return "Assets/Res/Config/Json/DB_Avatar_ResList.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<AvatarResConfig>>(jsonStr);
            foreach (AvatarResConfig config in m_ConfigData)
            {
                // With a repeated id, TryAdd keeps the first row and skips the rest.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public AvatarResConfig GetConfig(int id)
        {
            // An id that is absent, or a call before the JSON is parsed, yields the default value.
            m_Dictionary.TryGetValue(id, out AvatarResConfig config);
            return config;
        }

        private Dictionary<int, AvatarResConfig> m_Dictionary = new();
        private List<AvatarResConfig> m_ConfigData;
    }
}
