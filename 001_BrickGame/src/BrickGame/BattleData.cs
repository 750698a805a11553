/*
 * Plain save record of main-level progress, endless-mode counters and battle totals, which
 * BattleDataTable serializes to JSON as a whole.
 */
namespace BrickGame
{
    public class BattleData
    {
        public int currentMainLevel = 0;
        public int currentMainSmallLevel = 0;
        public int lastEnterLevel;
        public int lastFinishLevel;
        public int endlessLevel;
        public int endlessRoundCount = 0;
        public int endlessLevelId = 0;
        public int totalBattleCount = 0;
        public int freeRecoverUseCount = 0;
        public int TmpContinuousWinLevel;
    }
}
