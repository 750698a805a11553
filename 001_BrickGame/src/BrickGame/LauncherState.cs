//游戏初始化，加载主界面后退出
using BrickGame.Common;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using UniFramework;
using UniFramework.Event;
using UniFramework.Utils;

namespace BrickGame {
    /// <summary>
    /// First game state. It sets up configs, save data, audio switches from SettingDataTable,
    /// audio, public UI events and the SDK, then waits a frame, initialises GameAsset and switches
    /// to Home. Leaving it sends s_LauncherReady.
    /// </summary>
    public class LauncherState : GameStateBase
    {
        protected override async void OnEnter ( IState<GameState> lastState )
        {
            Debug.Log($"Enter {nameof(LauncherState)}");
            ConfigMgr.Init();
            // DataManager must be initialised before the settings reads below, because GetData
            // returns null until the tables are registered.
            SingleInstance<DataManager>.Instance.Init();
            GameModule.Audio.MusicEnable = SingleInstance<DataManager>.Instance.GetData<SettingDataTable>().BgmOn;
            GameModule.Audio.SoundEnable = SingleInstance<DataManager>.Instance.GetData<SettingDataTable>().SoundOn;
            SingleMonoInstance<AudioManager>.Instance.Init();
            SingleInstance<PublicUIEventManager>.Instance.Init();
            SingleMonoInstance<SDKManager>.Instance.Init();
            await UniTask.NextFrame();

            await GameAsset.Init();
            
            m_StateMachine.ChangeState ( GameState.Home ) ;
        }

        protected override void OnExit ( IState<GameState> nextState )
        {
           Dispose();

            
        }
        
        private void Dispose()
        {
            GameEvent.Send(AppEvent.s_LauncherReady);
        }
    }
}
