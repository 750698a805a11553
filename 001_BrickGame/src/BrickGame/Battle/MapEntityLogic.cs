/*
 * Gives the battle flow access to the map entity controller for clearing its per-frame data;
 * OnBattleInitSuccess must run before ClearFrame so the controller is resolved.
 */
using Cysharp.Threading.Tasks;
using UniFramework;

namespace BrickGame.Battle
{
    public class MapEntityLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private MapEntityCtrl m_MapEntityCtrl;

        private MapSceneBase m_Scene => m_Battle.BattleScene;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_MapEntityCtrl = m_Scene.GetController<MapEntityCtrl>();
        }

        public void ClearFrame()
        {
            m_MapEntityCtrl.ClearFrame();
        }

        public void Dispose()
        {
        }
    }
}
