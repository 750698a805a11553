/*
 * Keeps at most one battle: CreateBattle disposes any existing one, builds a BattleNormal for the
 * normal mode, calls Init and then awaits Create with the level config, and stores it in
 * CurrentBattle.
 */
using BrickGame.GameConfig;
using Cysharp.Threading.Tasks;

namespace BrickGame.Battle
{
    public static class BattleFactory
    {
        // 当前战斗
        public static BattleBase CurrentBattle { get; private set; }

        public static async UniTask<BattleBase> CreateBattle(BattleFullLevelConfig fullLevelConfig, BattleMode mode = BattleMode.NORMAL)
        {
            DisposeCurrentBattle();
            if (mode == BattleMode.NORMAL)
            {
                CurrentBattle = new BattleNormal();
            }

            CurrentBattle.Init();
            await CurrentBattle.Create(fullLevelConfig);
            return CurrentBattle;
        }

        public static bool DisposeCurrentBattle()
        {
            if (CurrentBattle == null)
            {
                return false;
            }

            CurrentBattle.DoDispose();
            // Cleared so a repeat call returns false without disposing twice.
            CurrentBattle = null;
            return true;
        }
    }
}
