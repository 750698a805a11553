/*
 * Holds ball counts, the round counter, per-round combo totals, the battle result and the latest
 * block animation end time. OnRoundStart increments BattleRoundCount, and the one-argument
 * RefreshRoundComboCount stores the combo under that count. A round's combo is therefore keyed by
 * the count after its OnRoundStart.
 */
using System.Collections.Generic;
using static BrickGame.Battle.MapConst;

namespace BrickGame.Battle
{
    /// <summary>
    ///     地图相关属性
    /// </summary>
    public class BattleMapStateData : IBattleData
    {
        public int ExtraBallNum; //额外的球
        public int BallNum; //基础球数
        public int BattleRoundCount; //回合数

        /// <summary>
        ///     回合不同，所用的Combo数量不同
        /// </summary>
        public readonly Dictionary<int, int> BattleRoundComboDict = new();

        public BattleResult battleResult = BattleResult.NoFinish; //战斗结果 - 默认是未结束
        public bool BallNeedRecover = false; // 是否需要回复点位
        public float BlockAnimMoveEndTime = 0f; // 特效移动结束时间
        public Dictionary<string, MapLoseData> MapBattleLoseResultItemDict; //战斗失败时候方块的击杀数 - 用于对应方块破碎提示
        /// <summary>
        /// Base plus extra balls: 5 base and 2 extra gives 7.
        /// </summary>
        public int CurrBallNum => BallNum + ExtraBallNum;

        /// <summary>
        ///     刷新回合的Combo数量
        /// </summary>
        public void RefreshRoundComboCount(int comboCount)
        {
            RefreshRoundComboCount(BattleRoundCount, comboCount);
        }

        /// <summary>
        ///     刷新回合的Combo数量
        /// </summary>
        public void RefreshRoundComboCount(int round, int comboCount)
        {
            // Decides by entry count and assumes keys fill from 0 upward. With rounds 0..2 stored
            // (Count 3), round 3 is added and round 1 is overwritten.
            if (BattleRoundComboDict.Count <= round)
            {
                BattleRoundComboDict.Add(round, comboCount);
            }
            else
            {
                BattleRoundComboDict[round] = comboCount;
            }
        }
        /// <summary>
        /// 设置方块移动结束时间
        /// </summary>
        /// <param name="time"></param>
        public void SetBlockAnimMoveEndTime(float time)
        {
            // The value only moves later, so it holds the latest end time reported since Init
            // reset it to 0.
            if (time>BlockAnimMoveEndTime)
            {
                BlockAnimMoveEndTime = time;
            }
        }

        public void SetBattleResult(BattleResult result)
        {
            battleResult = result;
        }

        public void Init()
        {
            // Ball counts, round count, combo totals and result are not reset here.
            BallNeedRecover = false;
            BlockAnimMoveEndTime = 0f;
        }

        public void OnRoundStart()
        {
            BattleRoundCount++;
        }

        public void SetMapBattleLoseResultItemDict(Dictionary<string, MapLoseData> itemDict)
        {
            MapBattleLoseResultItemDict = itemDict;
        }

        public void ClearMapBattleLoseResultItemDict()
        {
            MapBattleLoseResultItemDict = null;
        }
    }
}
