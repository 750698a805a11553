/*
 * Disposable battle system contract, set up by passing a BattleBase to Init.
 */
using System;

namespace BrickGame.Battle
{
    public interface IBattleSystem : IDisposable
    {
        void Init(BattleBase battle);
    }
}
