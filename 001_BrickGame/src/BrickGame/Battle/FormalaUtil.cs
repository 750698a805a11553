/*
 * Runs numeric formulas that are loaded as text from JSON config and evaluated with
 * DynamicExpresso. Init must run first: it creates the interpreter, exposes System.Math to
 * formulas, and stores each formula by id with its "argv." prefixes removed. DoFormula binds a
 * name-to-value dictionary as interpreter parameters and evaluates the formula for an id. It logs
 * and returns 0 when the id is unknown or evaluation throws. Each Handle_N method fixes one
 * formula id (1 to 9) and the parameter names its formula expects.
 */
using System.Collections.Generic;
using DynamicExpresso;
using UnityEngine;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class FormulaConfig
    {
        public int id;
        public string formula;
    }
    
    public class FormulaUtil
    {
        /// <summary>
        /// Formula text by config id, after "argv." has been removed. Init overwrites entries with
        /// the same id but never clears ids that are no longer in the config.
        /// </summary>
        private static readonly Dictionary<int, string> m_FormulaExpressionDic = new Dictionary<int, string>();
        /// <summary>
        /// Created in Init. Before Init the table is empty, so DoFormula takes the not-found branch
        /// and never reaches this field.
        /// </summary>
        private static Interpreter m_Interpreter;

        public static void Init(string jsonConfig)
        {
            m_Interpreter = new Interpreter();
            m_Interpreter.Reference(typeof(System.Math));
            var list = JsonUtil.ToObject<List<FormulaConfig>>(jsonConfig);
            foreach (var d in list)
            {
                // Config formulas refer to inputs as argv.name, but the interpreter binds plain
                // names. For example, "argv.block_HP / argv.ballcount" is stored as "block_HP /
                // ballcount".
                m_FormulaExpressionDic[d.id] = d.formula.Replace("argv.", "");
            }
        }

        public static float DoFormula(int id, Dictionary<string, double> argv)
        {
            if (m_FormulaExpressionDic.TryGetValue(id, out var formula))
            {
                // Each dictionary entry becomes one named parameter, so the keys must match the
                // names used in the stored formula.
                var parameters = new Parameter[argv.Count];
                var index = 0;
                foreach (var kvp in argv)
                {
                    parameters[index] = new Parameter(kvp.Key, kvp.Value);
                    index++;
                }

                float result;
                try
                {
                    result = m_Interpreter.Eval<float>(formula, parameters);
                }
                catch (System.Exception ex)
                {
                    // A bad formula or a missing parameter name ends up here, and the caller
                    // receives 0 rather than an exception.
                    Debug.LogError($"执行公式 {id} 时出错: {ex.Message}");
                    result = 0;
                }

                return result;
            }
            else
            {
                Debug.LogError($"找不到对应的公式 id: {id}");
                return 0;
            }
        }

        /// <summary>
        /// Formula 1. The inputs are bound as total_damage_combo, total_round and ballcount.
        /// </summary>
        public static float Handle_1(double totalCombo, double roundCount, double ballCount)
        {
            var argv = new Dictionary<string, double>()
            {
                ["total_damage_combo"] = totalCombo,
                ["total_round"] = roundCount,
                ["ballcount"] = ballCount
            };
            // With the sample formula above, id 6 and Handle_6(100, 4) would yield 25; every
            // Handle method follows this path through DoFormula.
            return DoFormula(1, argv);
        }
        
        /// <summary>
        /// Formula 2. The int arguments are widened to double when they are stored in the
        /// dictionary.
        /// </summary>
        public static float Handle_2(int currCombo, int lastCombo, int ballCount)
        {
            var argv = new Dictionary<string, double>()
            {
                ["curr_combo"] = currCombo,
                ["last_combo"] = lastCombo,
                ["ballcount"] = ballCount
            };
            return DoFormula(2, argv);
        }
        
        public static float Handle_3(int currCombo, int lastCombo, int lastComboCount2, int ballCount)
        {
            var argv = new Dictionary<string, double>
            {
                ["curr_combo"] = currCombo,
                ["last_combo"] = lastCombo,
                ["last_combo_2"] = lastComboCount2,
                ["ballcount"] = ballCount
            };
            return DoFormula(3, argv);
        }
        
        /// <summary>
        /// Formula 4. The names total_HP, occupy_colum and ballcount must appear in the config
        /// formula exactly as spelled here.
        /// </summary>
        public static float Handle_4(double total_HP, double occupy_colum, double ballCount)
        {
            var argv = new Dictionary<string, double>
            {
                ["total_HP"] = total_HP,
                ["occupy_colum"] = occupy_colum,
                ["ballcount"] = ballCount
            };
            return DoFormula(4, argv);
        }
        
        public static float Handle_5(double per_colum_HP, double ballCount)
        {
            var argv = new Dictionary<string, double>
            {
                ["per_colum_HP"] = per_colum_HP,
                ["ballcount"] = ballCount
            };
            return DoFormula(5, argv);
        }
        
        public static float Handle_6(double block_HP, double ballcount)
        {
            var argv = new Dictionary<string, double>
            {
                ["block_HP"] = block_HP,
                ["ballcount"] = ballcount
            };
            return DoFormula(6, argv);
        }
        
        public static float Handle_7(double up_all_HP, double up_num)
        {
            var argv = new Dictionary<string, double>
            {
                ["up_all_HP"] = up_all_HP,
                ["up_num"] = up_num
            };
            return DoFormula(7, argv);
        }
        
        public static float Handle_8(double down_block_HP, double down_side_num)
        {
            var argv = new Dictionary<string, double>
            {
                ["down_block_HP"] = down_block_HP,
                ["down_side_num"] = down_side_num
            };
            return DoFormula(8, argv);
        }
        
        /// <summary>
        /// Formula 9 is the only one given four inputs: block HP, ball count, child count and child
        /// HP.
        /// </summary>
        public static float Handle_9(double block_HP, double ballcount, double child_num, double child_HP)
        {
            var argv = new Dictionary<string, double>
            {
                ["block_HP"] = block_HP,
                ["ballcount"] = ballcount,
                ["child_num"] = child_num,
                ["child_HP"] = child_HP
            };
            return DoFormula(9, argv);
        }
    }
}
