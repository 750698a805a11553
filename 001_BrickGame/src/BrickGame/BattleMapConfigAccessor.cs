/*
 * Holds the map table parsed from JSON as a list and an id dictionary. Lookup by id uses the
 * dictionary; lookup by map_name scans the list through the stopping overload of
 * IterateConfigList. It is marked IAbsolute, so ConfigMgr builds it on first use.
 */
using System;
using System.Collections.Generic;
using Excel2Json;
using Newtonsoft.Json;

namespace BrickGame
{
    public class BattleMapConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, BattleMapConfig> m_Dictionary = new Dictionary<int, BattleMapConfig>();
        private List<BattleMapConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }

        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_MapBattleConfig.json";
        }
        
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<BattleMapConfig>>(jsonStr);
            foreach (BattleMapConfig config in m_ConfigData)
            {
                // TryAdd keeps the first row of a repeated id; later rows are reachable only
                // through the list walks.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public BattleMapConfig GetConfig(int id)
        {
            // An unknown id returns the default value.
            m_Dictionary.TryGetValue(id, out BattleMapConfig config);
            return config;
        }

        /// <summary>
        /// The lambda returns true on the first map_name match, which ends the walk. The earliest
        /// matching row therefore wins, and null is returned when no row matches.
        /// </summary>
        public BattleMapConfig GetConfig(string mapName)
        {
            BattleMapConfig result = null;
            IterateConfigList((BattleMapConfig config) => {
                if (config.map_name == mapName)
                {
                    result = config; 
                    return true;
                }
                return false;
            });
            return result;
        }

        /// <summary>
        /// Stops as soon as action returns true. A null action is ignored, but calling before the
        /// JSON is parsed throws on the null list.
        /// </summary>
        public void IterateConfigList(Func<BattleMapConfig, bool> action)
        {
            if (action == null)
            {
                return;
            }
            foreach (BattleMapConfig config in m_ConfigData)
            {
                if (action.Invoke(config))
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Calls action on every row in file order, with no early exit.
        /// </summary>
        public void IterateConfigList(Action<BattleMapConfig> action)
        {
            if (action == null)
            {
                return;
            }
            foreach (BattleMapConfig config in m_ConfigData)
            {
                action.Invoke(config);
            }
        }
    }
}
