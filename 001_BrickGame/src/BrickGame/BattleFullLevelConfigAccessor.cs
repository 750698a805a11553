/*
 * Loads the stage table from JSON into a list and an id dictionary, and adds ways to walk the list
 * in file order: one that can stop early and one that visits every row. It is not IAbsolute, so
 * ConfigMgr.Init creates it eagerly.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BrickGame
{
    public class BattleFullLevelConfigAccessor : AbstractConfigAccessor
    {
        private Dictionary<int, BattleFullLevelConfig> m_Dictionary = new();
        private List<BattleFullLevelConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return "Assets/Res/Config/Json/DB_BigStage_Config.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<BattleFullLevelConfig>>(jsonStr);
            foreach (BattleFullLevelConfig config in m_ConfigData)
            {
                // Only the first row of a repeated id goes into the dictionary.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public BattleFullLevelConfig GetConfig(int id)
        {
            m_Dictionary.TryGetValue(id, out BattleFullLevelConfig config);
            return config;
        }

        /// <summary>
        /// The walk ends at the first row for which action returns true. A null action does
        /// nothing, but a call before the JSON is parsed throws because m_ConfigData is still null.
        /// </summary>
        public void IterateConfigList(Func<BattleFullLevelConfig, bool> action)
        {
            if (action == null)
            {
                return;
            }
            foreach (BattleFullLevelConfig config in m_ConfigData)
            {
                if (action.Invoke(config))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Visits every row, including duplicate-id rows that the dictionary skipped.
        /// </summary>
        public void IterateConfigList(Action<BattleFullLevelConfig> action)
        {
            if (action == null)
            {
                return;
            }
            foreach (BattleFullLevelConfig config in m_ConfigData)
            {
                action.Invoke(config);
            }
        }

        /// <summary>
        /// Counts list rows, so duplicates are included; throws if called before the JSON is
        /// parsed.
        /// </summary>
        public int GetConfigCount()
        {
            return m_ConfigData.Count;
        }
    }
}
