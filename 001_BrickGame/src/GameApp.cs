/*
 * Persistent application entry component: on Start it sets input and frame-rate options, registers
 * the four game states with a StateMachine and enters the launcher state. It also forwards
 * application pause and quit to UniFramework.GameEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniFramework;
using BrickGame;



[Obfuz.ObfuzIgnore(Obfuz.ObfuzScope.TypeName | Obfuz.ObfuzScope.MethodName)]
public class GameApp : MonoBehaviour
{
    public StateMachine<GameState> GameStateMachine { private set; get; }

    private void Awake()
    {
        Debug.LogWarning("======= 看到此条日志代表你成功运行了热更新代码 =======");
        // Keeps this object, and so the state machine it owns, alive across scene loads.
        Object.DontDestroyOnLoad(this);
    }

    private void Start()
    {
        //游戏逻辑设置
        InitGameSetting();

        //注册状态机
        GameStateMachine = new StateMachine<GameState>();
        // Registration comes before the ChangeState call below, which needs Launcher to be
        // registered already.
        GameStateMachine.RegisterState(GameState.Launcher, new LauncherState());
        GameStateMachine.RegisterState(GameState.Home, new HomeState());
        GameStateMachine.RegisterState(GameState.Battle, new BattleState());
        GameStateMachine.RegisterState(GameState.Gun, new GunState());

        //进入LauncherState状态
        GameStateMachine.ChangeState(GameState.Launcher);

    }

    private void InitGameSetting()
    {
        // 关闭多点触控
        Input.multiTouchEnabled = false;
        // Physics2dUpdater steps 2D physics by 1/targetFrameRate
        Application.targetFrameRate = 60;
    }

    private void OnApplicationPause(bool isPause)
    {
        UniFramework.GameEvent.Send(AppEvent.s_ApplicationPause, isPause);
    }
    private void OnApplicationQuit()
    {
        UniFramework.GameEvent.Send(AppEvent.s_ApplicationQuit);
    }
}
