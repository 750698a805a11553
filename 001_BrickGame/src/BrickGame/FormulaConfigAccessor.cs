/*
 * Loads the function list table from JSON into a list and an id dictionary for GetConfig. It is
 * marked IAbsolute, so ConfigMgr creates it the first time it is requested.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrickGame
{
    public class FormulaConfigAccessor : AbstractConfigAccessor, IAbsolute
    {
        private Dictionary<int, FormulaConfig> m_Dictionary = new();
        private List<FormulaConfig> m_ConfigData;

        public override string GetModuleName()
        {
            return "Json";
        }
        protected override string GetAssetKey()
        {
            return $"Assets/Res/Config/Json/DB_functionList.json";
        }
        protected override void OnReadSucceed(string jsonStr)
        {
            m_ConfigData = JsonConvert.DeserializeObject<List<FormulaConfig>>(jsonStr);
            foreach (FormulaConfig config in m_ConfigData)
            {
                // TryAdd keeps the first row for each id and ignores duplicates.
                m_Dictionary.TryAdd(config.id, config);
            }
        }

        public FormulaConfig GetConfig(int id)
        {
            // An unknown id gives back the default value.
            m_Dictionary.TryGetValue(id, out FormulaConfig config);
            return config;
        }
    }
}
