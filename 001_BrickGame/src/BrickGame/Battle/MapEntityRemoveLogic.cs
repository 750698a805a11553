/*
 * Passes entity removal requests by place id to the scene's MapEntityCtrl. The controller is
 * fetched in OnBattleInitSuccess, which must run before any removal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapEntityRemoveLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private MapSceneBase m_Scene;
        private MapEntityCtrl m_MapEntityCtrl;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_Scene = m_Battle.BattleScene;
            m_MapEntityCtrl = m_Scene.GetController<MapEntityCtrl>();
        }
        
        public void RemoveEntityList(List<string> placeIdList)
        {
            // The whole list goes to the controller in one call, not one call per id.
            m_MapEntityCtrl.RemoveEntityList(placeIdList);
        }
        
        public void RemoveEntity(string placeId)
        {
            m_MapEntityCtrl.RemoveEntity(placeId);
        }

        public void Dispose()
        {
        }

        public void ClearAll()
        {
            // Removes every entity through the controller, independent of any place id.
            m_MapEntityCtrl.ClearAllEntity();
        }
    }
}
