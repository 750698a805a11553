/*
 * Base for the game's states in a StateMachine<GameState>. Regiseter stores the machine and runs
 * OnInit. Enter then runs preload, OnBeforeEnter, a wait for the preload, a one-frame yield,
 * OnEnter, and finally sets IsReady. PreLoad runs once per instance. The protected
 * AddEventListener overloads record a matching removal for each listener, so UnRegisterEvents
 * drops them all, as the shown states do in OnExit.
 */
using System;
using UniFramework;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;

namespace BrickGame
{
    public abstract class GameStateBase : IState<GameState>
    {
        public GameState Name { get; set; }

        private readonly List<Action> m_UnregisterActions = new();

        protected bool IsPreloadDone { get; set; }

        protected bool IsPreLoading { get; set; }

        protected UniTask preLoadTask;

        protected StateMachine<GameState> m_StateMachine;

        public async void Enter ( IState<GameState> lastState )
        {
            Debug.Log ( $"Enter {Name}, lastState: {lastState}" );

            if ( !IsPreloadDone )
            {
                // PreLoad is async void and returns at its first await, so OnBeforeEnter can run
                // while assets are still loading.
                PreLoad();
            }

            OnBeforeEnter ( lastState );
            
            // UniTask polls this condition each frame until PreLoad sets IsPreloadDone.
            await UniTask.WaitUntil ( ()=> IsPreloadDone ) ; // for state data ready

            await UniTask.Yield ( ) ;
            // Left (Exit) while waiting: OnEnter is skipped and IsReady stays false.
            if ( m_StateMachine.CurrentState != this )
                return;
            OnEnter ( lastState ) ;

            // Async void OnEnter overrides return at their first await, so IsReady can become true
            // before their work finishes.
            IsReady = true;
        }

        public bool IsReady { get; set; }

        public void Exit ( IState<GameState> nextState )
        {
            OnExit ( nextState );
            IsReady = false;
        }
        
        public void Regiseter(StateMachine<GameState> stateMachine)
        {
            m_StateMachine = stateMachine;
            OnInit();
        }

        public StateMachine<GameState> GetStateMachine ( )
        {
            return m_StateMachine;
        }

        public async void PreLoad ( )
        {
            // IsPreLoading stops a second start while the first PreLoadAssets task is still
            // running.
            if ( IsPreloadDone || IsPreLoading )
            {
                return;
            }

            preLoadTask = PreLoadAssets ( ) ;
            IsPreLoading = true;
            await preLoadTask ;
            IsPreloadDone = true;
            IsPreLoading = false;
        }

        protected virtual void OnInit()
        {
        }

        protected virtual async UniTask PreLoadAssets()
        {
            await UniTask.CompletedTask;
        }
        
        protected virtual void OnBeforeEnter(IState<GameState> lastState)
        {
        }

        protected virtual void OnEnter ( IState<GameState> lastState )
        {
        }
        
        protected virtual void OnExit ( IState<GameState> nextState )
        {
        }

        //除了这中关系外，去掉全局事件



        protected void RemoveAllEventSubscriptions()
        {
            foreach (var unregisterAction in m_UnregisterActions)
            {
                // Each action removes the exact eventId and handler pair it was created for.
                // Clearing the list afterwards lets the next entry register again without
                // duplicate removals.
                unregisterAction?.Invoke();
            }
            m_UnregisterActions.Clear();
        }

        protected void UnRegisterEvents()
        {
            RemoveAllEventSubscriptions();
        }

        protected void AddEventListener<T> ( int eventId , Action<T> handler )
        {
            GameEvent.AddEventListener ( eventId , handler ) ;
            // The closure captures this eventId and handler, so the same delegate instance is
            // removed later.
            m_UnregisterActions.Add(() =>
            {
                GameEvent.RemoveEventListener ( eventId , handler ) ;
            });
        }

        protected void AddEventListener ( int eventId , Action handler )
        {
            GameEvent.AddEventListener ( eventId , handler );
            m_UnregisterActions.Add(() =>
            {
                GameEvent.RemoveEventListener ( eventId , handler ) ;
            });
        }
    }
}
