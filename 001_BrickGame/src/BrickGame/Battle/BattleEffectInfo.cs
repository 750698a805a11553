/*
 * Plain battle data holders: an effect id with an amount, and one kill target's fixed goal and
 * icon with a running kill count.
 */
namespace BrickGame.Battle
{
    public class BattleEffectInfo
    {
        public int EffectId;
        public int Amount;
    }

    public class BattleTargetProgressInfo
    {
        public readonly string targetId;
        public readonly int targetCount;
        public readonly string resIcon;

        public int KilledCount;

        /// <summary>
        /// Remaining kills to show. For example, a target of 10 with 3 killed shows 7. Nothing
        /// stops it going negative if KilledCount passes targetCount.
        /// </summary>
        public int ShowCount
        {
            get { return targetCount - KilledCount; }
        }

        public BattleTargetProgressInfo(string targetId, int targetCount, string resIcon)
        {
            this.targetId = targetId;
            this.targetCount = targetCount;
            this.resIcon = resIcon;
        }

        /// <summary>
        /// Replaces the kill count rather than adding to it, so callers pass the running total.
        /// </summary>
        public void RefreshKilledCount(int count)
        {
            KilledCount = count;
        }
    }
}
