//加载关卡后，关卡开始之前的阶段
using BrickGame.Battle;
using BrickGame.Gun;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;

namespace BrickGame
{
    /// <summary>
    /// Game state for a battle, from loading the level until leaving it. OnInit subscribes globally
    /// to level selection, so the latest BattleEnterData is kept even while the state is inactive,
    /// and OnEnter hands that data to BattleEnterLogic. While active, the state uses
    /// GameStateBase's tracked listeners for requests to go home, to open gun assembly or to enter
    /// a battle, and OnExit removes them. Both exits change the state machine first and then
    /// dispose the current battle.
    /// </summary>
    public class BattleState : GameStateBase
    {
        private readonly BattleEnterLogic m_BattleEnterLogic = new BattleEnterLogic();
        
        private BattleEnterData m_BattleEnterData;

        protected override void OnInit()
        {
            // These global subscriptions are made once at registration and are not in the tracked
            // list, so UnRegisterEvents leaves them active across exits.
            GameEvent.AddEventListener<bool>(AppEvent.s_ApplicationPause, OnAppPause);

            GameEvent.AddEventListener<BattleEnterData>(LevelEvent.s_LevelSelect, OnLevelSelect);
        }

        protected override async UniTask PreLoadAssets()
        {
            
        }

        protected override void OnBeforeEnter(IState<GameState> lastState)
        {
            RegisterEvents();
        }
        
        protected override async void OnEnter(IState<GameState> lastState)
        {
            // OnEnter returns void to GameStateBase.Enter, so IsReady is set before this awaited
            // entry finishes.
            await m_BattleEnterLogic.DoEnterBattle(m_BattleEnterData);
        }

        protected override void OnExit(IState<GameState> nextState)
        {
            UnRegisterEvents();
        }

        private void OnBattleEnterRequest(BattleFullLevelConfig config)
        {
            var levelConfig = config;
            if (levelConfig == null)
            {
                Debug.LogError("找不到关卡配置");
                return;
            }
        
            // The config only feeds the requirement check. The battle is entered with the stored
            // m_BattleEnterData, and any result other than Success is ignored.
            var checkRe = RequireLevelEnterLogic.CheckLevelEnter(levelConfig);
            
            if (checkRe == LevelEnterRequireResult.Success)
            {
                // Forget starts the UniTask without awaiting it, because this event handler is
                // synchronous.
                m_BattleEnterLogic.DoEnterBattle(m_BattleEnterData).Forget();
            }
        }

        private void OnLevelSelect(BattleEnterData config)
        {
            m_BattleEnterData = config;
        }

        private void OnAppPause(bool isPause)
        {
        }

        private void RequireBackHome()
        {
            // Switches to Home first, then releases the current battle through BattleFactory.
            m_StateMachine.ChangeState(GameState.Home);
            BattleFactory.DisposeCurrentBattle();
        }
        
        /// <summary>
        /// Leaves the battle as RequireBackHome does, for the gun of the part this level awards,
        /// handed over as Home hands a gun to GunState.
        /// </summary>
        private void RequireGunAssemble()
        {
            // Sends the part's gun_id on s_GunSelect before the state change. GunState listens for
            // that event globally from OnInit, so it receives the id and starts loading before it
            // becomes current.
            var part = ConfigMgr.GetConfigAccessor<GunAssembleConfigAccessor>().GetConfig(m_BattleEnterData.levelConfig.gun_part_id);
            GameEvent.Send(LevelEvent.s_GunSelect, new GunEnterData { weaponId = part.gun_id });
            m_StateMachine.ChangeState(GameState.Gun);
            BattleFactory.DisposeCurrentBattle();
        }

        private void RegisterEvents()
        {
            // These are registered through GameStateBase, so UnRegisterEvents in OnExit removes
            // all three listeners.
            AddEventListener(NoticeConst.OPEN_MAP_LEVEL_MAIN,RequireBackHome);
            AddEventListener(NoticeConst.LOAD_GUN_ASSEMBLY_SCENE,RequireGunAssemble);
            AddEventListener<BattleFullLevelConfig>(LevelEvent.s_EnterBattle,OnBattleEnterRequest);
        }
    }
}
