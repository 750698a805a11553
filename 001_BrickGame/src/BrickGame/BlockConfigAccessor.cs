/*
 * Parses the block table from JSON and indexes its rows by id for GetConfig. It is marked
 * IAbsolute, so ConfigMgr builds and registers it the first time it is asked for.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrickGame
{
    public class BlockConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, BlockConfig> m_Dictionary = new Dictionary<int, BlockConfig>();
        private List<BlockConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_Block_MapEditorList.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<BlockConfig>>(jsonStr);
            foreach (BlockConfig config in m_ConfigData)
            {
                // A repeated id keeps only its first row in the dictionary.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public BlockConfig GetConfig(int blockId)
        {
            // An unknown blockId yields the default value.
            m_Dictionary.TryGetValue(blockId, out BlockConfig config);
            return config;
        }
    }
}
