/*
 * Base class for battle event handlers. Init stores the battle and lets the subclass cache what it
 * needs. Register subscribes the subclass's listeners, and Dispose unsubscribes them. Each
 * subscription made through AddEventListener records a matching removal action, so a subclass
 * lists its events only once.
 */
using System;
using System.Collections.Generic;
using cfg.Enums;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    /// <summary>
    /// The self-referencing constraint lets Register return the concrete subclass type for
    /// chaining.
    /// </summary>
    public abstract class BattleEventHandle<T> : IDisposable where T : BattleEventHandle<T>, new()
    {
        private readonly List<Action> m_UnregisterActions = new List<Action>();
        protected BattleBase m_Battle;
        public void Init(BattleBase battle)
        {
            m_Battle = battle;
            OnInit();
        }

        protected abstract void OnInit();
        public T Register()
        {
            AddEvent();
            return this as T;
        }

        protected abstract void AddEvent();

        public void Dispose()
        {
            RemoveEvent();
        }

        protected virtual void RemoveEvent()
        {
            UnRegisterEvents();
        }

        protected void RemoveAllEventSubscriptions()
        {
            foreach (var action in m_UnregisterActions)
            {
                action?.Invoke(); // 安全调用取消订阅
            }

            // Emptying the list means a second Dispose does nothing, and a later Register starts
            // from a clean list.
            m_UnregisterActions.Clear();
        }

        protected void UnRegisterEvents()
        {
            RemoveAllEventSubscriptions(); // 自动调用所有取消订阅
        }


        protected void AddEventListener<T2>(int eventId, Action<T2> handler)
        {
            // 订阅事件
            GameEvent.AddEventListener(eventId, handler);

            // 将“取消订阅事件”的逻辑加入注销列表
            m_UnregisterActions.Add(() => GameEvent.RemoveEventListener(eventId, handler));
        }

        protected void AddEventListener(int eventId, Action handler)
        {
            // 订阅事件
            GameEvent.AddEventListener(eventId, handler);

            // 将“取消订阅事件”的逻辑加入注销列表
            m_UnregisterActions.Add(() => GameEvent.RemoveEventListener(eventId, handler));
        }
    }
}
