/*
 * Loads the target group table from JSON into a list and an id dictionary. It is marked IAbsolute,
 * so ConfigMgr creates it on first request.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrickGame
{
    public class BattleTargetGroupConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private List<BattleTargetGroupConfig> m_ConfigData;
        private Dictionary<int, BattleTargetGroupConfig> m_Dictionary;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_TargetGroup.json";
        }

        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<BattleTargetGroupConfig>>(jsonStr);
            // m_Dictionary exists only after this line runs, so GetConfig throws
            // NullReferenceException until the JSON has been parsed. A second parse starts from an
            // empty dictionary.
            m_Dictionary = new Dictionary<int, BattleTargetGroupConfig>();
            foreach (BattleTargetGroupConfig config in m_ConfigData)
            {
                // The first row of a repeated id is the one kept.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public BattleTargetGroupConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out BattleTargetGroupConfig config);
            return config;
        }
    }
}
