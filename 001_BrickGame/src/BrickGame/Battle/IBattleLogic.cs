/*
 * Disposable battle logic contract, set up by passing a BattleBase to Init.
 */
using System;

namespace BrickGame.Battle
{
    public interface IBattleLogic : IDisposable
    {
        void Init(BattleBase battle);
    }
}
