/*
 * Game state for the gun scene. Gun selection arrives on a global s_GunSelect listener set in
 * OnInit, which stores the data and starts GunSceneLoader.DoEnterGun immediately, even before this
 * state is entered. While active, the state listens for the open-main-map notice, which exits the
 * loader and returns to Home. OnExit removes that listener.
 */
using BrickGame.Gun;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;

namespace BrickGame
{
    public class GunState : GameStateBase
    {
        private readonly GunSceneLoader _gunSceneLoader = new GunSceneLoader();

        private GunEnterData _gunEnterData;
        
        protected override void OnInit ( )
        {
            // s_TestEvent only logs here. HomeState sends it at the end of its entry.
            GameEvent.AddEventListener(LevelEvent.s_TestEvent, OnTestFun);
            GameEvent.AddEventListener<GunEnterData>(LevelEvent.s_GunSelect, GunSelect);
        }
        
        private void OnTestFun()
        {
            Debug.Log("ELELEL OnTestFun");
        }
        
        protected override void OnBeforeEnter ( IState<GameState> lastState )
        {
            RegisterEvents();
        }
        
        private void GunSelect(GunEnterData config)
        {
            _gunEnterData = config;
            _gunSceneLoader.DoEnterGun(_gunEnterData).Forget();
        }
        
        private void RegisterEvents()
        {
            AddEventListener(NoticeConst.OPEN_MAP_LEVEL_MAIN,GunExit);
        }

        private void GunExit()
        {
            //打开大厅的情况下
            _gunSceneLoader.Exit();
            m_StateMachine.ChangeState ( GameState.Home );
        }

        protected override void OnExit ( IState<GameState> nextState )
        {
            UnRegisterEvents();
        }
    }
}
