/*
 * Adapts block HP to how well the player is doing. Each round, GenRoundDps turns the combo counts
 * stored in the state data into a DPS figure, using one of three formulas chosen by the map's
 * function_id. AdjustHpMultiplyIndex then replays the DPS values sampled every change_hp_cd rounds
 * against the map's average_DPS to pick an index into the HP multiplier list. GetHpMultiply
 * returns one plus the picked entry. Init loads the formula definitions and must run before
 * OnBattleInitSuccess and GenRoundDps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniFramework;

namespace BrickGame.Battle
{
    public class MapEntityDynamicHPLogic : IBattleLogic
    {
        /// <summary>
        /// DPS per round number. Each round is computed only once, since later calls for the same
        /// round find its key already present.
        /// </summary>
        private readonly Dictionary<int,float> m_RoundDpsDict = new Dictionary<int, float>();

        
        private List<float> m_HPMultiplyList;

        public float CurrDps { get; private set; } 
        
        /// <summary>
        /// One-based index into m_HPMultiplyList, clamped to between 1 and the list's count.
        /// </summary>
        private int m_CurrHpMultiplyIndex = 1;
        
        /// <summary>
        /// 血量调整轮数
        /// </summary>
        private int m_AdjustRoundCount = 1;
        
        private BattleBase m_Battle;
        
        private BattleMapStateData m_StateData;
        private MapFullSaveConfig m_FullSaveConfig;
        private MapConstConfig m_ConstConfig;
        
        private IBattleConfigSystem m_ConfigSystem => m_Battle.ConfigSystem;
        private IBattleDataSystem m_DataSystem => m_Battle.DataSystem;
        private BattleMapConfig BattleMapConfig => m_Battle.GetCurrentMapConfig();

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
            
            m_HPMultiplyList = DefaultConfigHelper.GetHpMultiplyList();
            
            //设置公式表文本
            
            var textAsset = GameModule.Resource.LoadAsset<TextAsset>("Assets/Res/Config/Json/DB_functionList.json");
            // 文件数据必须是DB_functionList.json里的所有变量和公式，key用变量名替代，value是公式
            FormulaUtil.Init(textAsset.text);
        }

        public void OnBattleInitSuccess()
        {
            m_StateData = m_DataSystem.GetData<BattleMapStateData>();
            m_FullSaveConfig = m_ConfigSystem.GetConfig<MapFullSaveConfig>();
            m_ConstConfig = m_FullSaveConfig.ConstConfig;
        }

        /// <summary>
        /// 生成布控
        /// </summary>
        public void GenRoundDps()
        {
            // A function_id of zero or below turns the whole system off and leaves the multiplier
            // at its current index.
            if (this.BattleMapConfig.function_id <= 0)
            {
                return;
            }
            int roundCount = m_StateData.BattleRoundCount;

            Dictionary<int, int> roundComboDict = m_StateData.BattleRoundComboDict;

            m_AdjustRoundCount = this.BattleMapConfig.change_hp_cd;
            
            // TryAdd both checks for the round and reserves it with 0, so repeat calls in the same
            // round return without recalculating.
            if (m_RoundDpsDict.TryAdd(roundCount, 0f))
            {
                roundComboDict.TryGetValue(roundCount, out int currCount);

                switch (this.BattleMapConfig.function_id)
                {
                    case 1:
                        int allCount = 0;
                        // Formula 1 uses the total combos from round 1 through the current round;
                        // formulas 2 and 3 use the current round plus the one or two rounds before
                        // it, with missing rounds read as zero.
                        for (int i = 1; i <= roundCount; i++)
                        {
                            allCount += roundComboDict[i];
                        }

                        m_RoundDpsDict[roundCount] = FormulaUtil.Handle_1(allCount, roundCount, m_ConstConfig.BallNum);
                        Debug.Log($"第{roundCount}回合,总combo数为{allCount}，DPS结果为{m_RoundDpsDict[roundCount]}");
                        break;
                    case 2:
                        roundComboDict.TryGetValue(roundCount - 1, out int lastCount);
                        m_RoundDpsDict[roundCount] = FormulaUtil.Handle_2(currCount, lastCount, m_ConstConfig.BallNum);
                        Debug.Log($"第{roundCount}回合,上回合combo数为{lastCount}，该回合combo数为{currCount}，DPS结果为{m_RoundDpsDict[roundCount]}");
                        break;
                        case 3:
                            roundComboDict.TryGetValue(roundCount - 1, out int lastCount3);
                            roundComboDict.TryGetValue(roundCount-2, out int lastCount2);
                            m_RoundDpsDict[roundCount] = FormulaUtil.Handle_3(currCount, lastCount3, lastCount2, m_ConstConfig.BallNum);
                            Debug.Log($"第{roundCount}回合,上上回合combo数为{lastCount2}, 上回合combo数为{lastCount3}，该回合combo数为{currCount}，DPS结果为{m_RoundDpsDict[roundCount]}");
                        break;
                }
                
                CurrDps = m_RoundDpsDict[roundCount];

                // 更新难度血量倍率
                AdjustHpMultiplyIndex();
            }
        }

        /// <summary>
        /// 血量倍率下标调整
        /// </summary>
        private void AdjustHpMultiplyIndex()
        {
            if (m_RoundDpsDict.Count == 0)
            {
                return;
            }

            var beforeIndex = m_CurrHpMultiplyIndex;
            m_CurrHpMultiplyIndex = 1; //每次都从下标0开始算，不会从之前的下标开始，尽量减少误差
            // Walks rounds change_hp_cd, 2×change_hp_cd and so on until one has no DPS, stepping
            // the index up when above average_DPS and down otherwise, with a clamp at each step.
            // E.g. with a cd of 2, DPS above average at rounds 2 and 4 but not at 6, and at least
            // three multipliers, the index goes 1→2→3→2.
            for (int i = 1; m_RoundDpsDict.ContainsKey(i * m_AdjustRoundCount); i++)
            {
                if (m_RoundDpsDict[i * m_AdjustRoundCount] > BattleMapConfig.average_DPS)
                {
                    m_CurrHpMultiplyIndex++;
                }
                else
                {
                    m_CurrHpMultiplyIndex--;
                }

                m_CurrHpMultiplyIndex = UnityEngine.Mathf.Clamp(m_CurrHpMultiplyIndex, 1, m_HPMultiplyList.Count);
            }

            if (beforeIndex != m_CurrHpMultiplyIndex)
            {
                Debug.Log($"难度倍率变更：{GetHpMultiply()}");
            }
        }

        /// <summary>
        /// 获取当前回合 血量倍率
        /// </summary>
        /// <returns>血量倍率</returns>
        public float GetHpMultiply()
        {
            // Converts the one-based index to a list position; e.g. index 1 reads the first entry,
            // and an entry of 0.2 gives 1.2.
            return 1f + m_HPMultiplyList[m_CurrHpMultiplyIndex - 1];
        }

        public void Dispose()
        {
        }
    }
}
