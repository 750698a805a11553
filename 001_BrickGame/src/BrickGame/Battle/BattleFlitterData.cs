/*
 * Counts replay, recover and map-clear actions in a battle through RecordBattleAction. It also
 * holds level enter and finish types, a result and a first-win flag. Init resets only the three
 * action counters and leaves the type, result and first-win fields as they are.
 */
namespace BrickGame.Battle
{
    public class BattleFlitterData : IBattleData
    {
        public int RePlayCount;
        public int ReCoverCount;
        public int MapBlockClearCount;
        public int LevelEnterType;
        public int LevelFinishedType;
        public int LevelFinishedResult;

        public bool IsFirstWin { get; set; }

        public void Init()
        {
            Clear();
        }

        private void Clear()
        {
            RePlayCount = 0;
            ReCoverCount = 0;
            MapBlockClearCount = 0;
        }

        /// <summary>
        /// 记录战斗中的操作次数
        /// </summary>
        /// <param name="actionType"></param>
        public void RecordBattleAction(BattleActionType actionType)
        {
            // Any action type other than Replay, Recover or Clear changes no counter.
            switch (actionType)
            {
                case BattleActionType.Replay:
                    RePlayCount++;
                    break;
                case BattleActionType.Recover:
                    ReCoverCount++;
                    break;
                case BattleActionType.Clear:
                    MapBlockClearCount++;
                    break;
            }
        }

        public void OnRoundStart()
        {
        }
    }
}
