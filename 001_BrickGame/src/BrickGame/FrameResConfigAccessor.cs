/*
 * Keeps the frame resource rows parsed from JSON as a list and indexed by id. It is marked
 * IAbsolute, so ConfigMgr builds and registers it on the first request.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrickGame
{
    public class FrameResConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return "Assets/Res/Config/Json/DB_Frame_ResList.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<FrameResConfig>>(jsonStr);
            foreach (FrameResConfig config in m_ConfigData)
            {
                // The first row of a repeated id stays in the dictionary; the rest are skipped.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public FrameResConfig GetConfig(int id)
        {
            // Yields the default value for an id not in the table.
            m_Dictionary.TryGetValue(id, out FrameResConfig config);
            return config;
        }

        private Dictionary<int, FrameResConfig> m_Dictionary = new();
        private List<FrameResConfig> m_ConfigData;
    }
}
