/*
 * Game state for the home screen. OnEnter shows the loading window, runs BackHomeLogic, opens the
 * gun collection window and HomeView, registers listeners, waits a frame and then closes the
 * loading window. OnExit removes the listeners and closes both windows. Battle requests that pass
 * RequireLevelEnterLogic switch to Battle, and gun repair requests forward their data on
 * s_GunSelect and switch to Gun.
 */
using System;
using BrickGame.GameItem;
using BrickGame.Common;
using BrickGame.Gun;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;

namespace BrickGame
{
    public class HomeState : GameStateBase
    {
        private readonly BackHomeLogic m_BackHomeLogic = new();
        
        private HomeView m_HomeView;
        
        protected override void OnInit()
        {
        }
        
        protected override async UniTask PreLoadAssets()
        {
            await UniTask.CompletedTask;
        }
        
        protected override async void OnEnter(IState<GameState> lastState)
        {
            GameEvent.Send(NoticeConst.OPEN_LOADING_WINDOW);
            await m_BackHomeLogic.DoBackHome();
            await GameModule.UI.ShowUIAsyncAwait<GunCollectionWindow>(new System.Object[]{});
            m_HomeView = await GameModule.UI.ShowUIAsyncAwait<HomeView>();
            // Listeners are added only after the windows are shown, so requests sent during
            // loading are not handled.
            RegisterEvents();
            await UniTask.NextFrame();
            GameModule.UI.CloseUI<LoadingWindow>();
            GameEvent.Send(LevelEvent.s_TestEvent);
        }

        protected override void OnExit(IState<GameState> nextState)
        {
            UnRegisterEvents();
            GameModule.UI.CloseUI<GunCollectionWindow>();
            GameModule.UI.CloseUI<HomeView>();
        }
        
        private void OnBattleEnterRequest(BattleFullLevelConfig config)
        {
            var levelConfig = config;
            if (levelConfig == null)
            {
                Debug.LogError("找不到关卡配置");
                return;
            }

            var checkRe = RequireLevelEnterLogic.CheckLevelEnter(levelConfig);
            
            if (checkRe == LevelEnterRequireResult.Success)
            {
                // Home only changes state. BattleState.OnEnter then starts the battle with the
                // BattleEnterData it stored from s_LevelSelect.
                m_StateMachine.ChangeState ( GameState.Battle ) ;
            }
        }
        
        private void OnGunEnterRequest(GunEnterData config)
        {
            Debug.Log("进入武器changing");
            // Sent before the state change, so GunState's global listener starts loading the gun
            // scene from this data.
            GameEvent.Send(LevelEvent.s_GunSelect, config);
     
            m_StateMachine.ChangeState ( GameState.Gun) ;
            
            
        }
        
        private void RegisterEvents()
        {
            AddEventListener<BattleFullLevelConfig>(LevelEvent.s_EnterBattle, OnBattleEnterRequest);
            AddEventListener<GunEnterData>(LevelEvent.s_EnterGunRepair, OnGunEnterRequest);
        }
    }
}
