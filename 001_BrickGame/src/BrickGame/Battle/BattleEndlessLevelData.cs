/*
 * Holds the HP value for one endless round. It reads the level config's round1_hp list, indexed by
 * the endless round count from DataManager.BattleDataTable.
 */
using BrickGame.Config;
using UniFramework.Event;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEndlessLevelData
    {
        /// <summary>
        /// 每回合的Hp值
        /// </summary>
        public int RoundHp;

        private bool m_IsEndless;

        private BattleEndlessLevelConfig m_LevelConfig;

        public void Clear()
        {
            m_IsEndless = true;
            RoundHp = 0;
        }

        private void InitEndlessConfig()
        {
            // 通过当前的回合数读取，目前只有 R1，先处理R1的回合数
            if (m_LevelConfig.round1_hp == null)
            {
                return;
            }

            int roundIndex = DataManager.BattleDataTable.GetEndlessRoundCount();
            // Caps the index at the last entry, so with 3 entries a round count of 5 reads index
            // 2.
            roundIndex = Mathf.Min(roundIndex, m_LevelConfig.round1_hp.Count - 1);
            RoundHp = m_LevelConfig.round1_hp[roundIndex];
        }

        public BattleEndlessLevelConfig GetLevelConfig() {
            return m_LevelConfig;
        }
    }

}
