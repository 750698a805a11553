/*
 * Reads the current combo count from the map entity data, stores it in the map state data under
 * the current round, and broadcasts it. The data references are fetched only in
 * OnBattleInitFinished, so Refresh must not run before that call.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleComboLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private BattleMapEntityData m_MapEntityData;
        private BattleMapStateData m_MapStateData;
 

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitFinished()
        {
            m_MapEntityData = m_Battle.DataSystem.GetData<BattleMapEntityData>();
            m_MapStateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
        }

        public void Refresh()
        {
            int comboCount = m_MapEntityData.GetComboNum();
            // The state's own BattleRoundCount is used, so the count is filed under whichever
            // round is active when Refresh runs.
            m_MapStateData.RefreshRoundComboCount(m_MapStateData.BattleRoundCount,comboCount);
            GameEvent.Send(BattleEventMapScene.ON_ROUND_COMBO_CHANGE, comboCount);
        }

        public void Dispose()
        {
        }
    }
}
