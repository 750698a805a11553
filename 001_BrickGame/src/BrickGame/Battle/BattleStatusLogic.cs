/*
 * Forwards battle flow requests to the battle's status system. OnBattleInitFinished fetches the
 * system and starts the prepare phase; later calls advance to the next status or enter a chosen
 * one, and need OnBattleInitFinished to have run first.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleStatusLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private BattleStatusSystem m_StatusSystem;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitFinished()
        {
            m_StatusSystem = m_Battle.GetSystem<BattleStatusSystem>();
            m_StatusSystem.OnBattlePrepare();
        }

        public void OnBattleStatusRequireNext()
        {
            m_StatusSystem.NextBattleStatus();
        }

        public void Dispose()
        {
            // The null check lets Dispose run even if init never finished.
            m_StatusSystem?.Dispose();
        }

        public void RequireEnterStatus(MapConst.MapStatus status)
        {
            m_StatusSystem.EnterTargetStatus(status, false);
        }

    }
}
