/*
 * Base class for battle systems that listen to game events. Init stores the battle and calls the
 * subclass's OnInit, where listeners are added through AddEventListener. Each addition records a
 * matching removal, and Dispose runs all removals before calling OnDispose.
 */
using System;
using System.Collections.Generic;
using UniFramework;


namespace BrickGame.Battle
{
    /// <summary>
    /// 战斗事件系统
    /// </summary>
    public abstract class BattleEventSystem : IBattleSystem, IDisposable
    {
        protected BattleBase m_Battle;
        /// <summary>
        /// Holds one removal closure per registered listener, in the order they were registered.
        /// </summary>
        private readonly List<Action> m_UnregisterActions = new List<Action>();

        
        #region System

        protected abstract void OnInit();
        protected abstract void OnDispose();

        public void Init(BattleBase battle)
        {
            this.m_Battle = battle;
            OnInit();
        }

        public void Dispose()
        {
            UnRegisterEvents();
            OnDispose();
        }

        #endregion

        #region 长事件

        // 移除所有注册的事件监听
        protected void RemoveAllEventSubscriptions()
        {
            // 对于每个订阅，调用其注销过程
            foreach (var unregisterAction in this.m_UnregisterActions)
            {
                // Each closure removes one listener. The list is emptied after the loop, so a
                // second Dispose has nothing left to remove.
                unregisterAction?.Invoke();
            }
            // 清空注销动作列表
            this.m_UnregisterActions.Clear();
        }

        // 注销事件
        protected void UnRegisterEvents()
        {
            RemoveAllEventSubscriptions();
        }

        protected void AddEventListener<T>(int eventId, Action<T> handler)
        {
            GameEvent.AddEventListener(eventId, handler);
            // The closure captures the same handler instance, so the removal matches the delegate
            // that was added.
            m_UnregisterActions.Add(() => GameEvent.RemoveEventListener(eventId, handler));
        }

        protected void AddEventListener(int eventId, Action handler)
        {
            GameEvent.AddEventListener(eventId, handler);
            m_UnregisterActions.Add(() => GameEvent.RemoveEventListener(eventId, handler));
        }

        #endregion
    }
}
