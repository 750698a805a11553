/*
 * Passes ball events (a ball going out, pool refresh, per-frame clearing) to the scene's
 * MapBallItemController. The controller and the data objects are fetched in OnBattleInitSuccess,
 * which must run before any other call.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBallLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private MapBallItemController m_BallCtrl;
        private MapConstDTO m_ConstDTO;
        private BattleMapStateData m_StateData;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_ConstDTO = m_Battle.DataSystem.GetData<MapConstDTO>();
            m_StateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
            m_BallCtrl = m_Battle.BattleScene.GetController<MapBallItemController>();
        }
        
        public void OnBallOut(string ballId)
        {
            // The ball id string is passed on unchanged, and the controller decides what to do
            // with it.
            m_BallCtrl.OnBallOut(ballId);
        }

        public void RefreshBallPool()
        {
            m_BallCtrl.RefreshBallPool();
        }

        public void ClearFrame()
        {
            //清理数据
            m_BallCtrl.ClearFrame();
        }

        public void Dispose()
        {
        }
    }
}
