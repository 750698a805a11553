/*
 * A module that owns one scene-persistent GameObject carrying a GlobalBehaviour, and exposes that
 * component's coroutine and frame-callback services. OnInit creates the object, and the lazy
 * _entity property recreates it when it is missing. Adding an Update, FixedUpdate or LateUpdate
 * listener is deferred by one player-loop yield. The listener first goes into a pending list, and
 * the delayed step subscribes it only if it is still there, so a Remove before then cancels the
 * add without touching the component. Shutdown clears all subscribers and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace UniFramework.Update
{
    /// <summary>
    /// 监听全局事件
    /// </summary>
    internal class UpdateDriver : Module, IUpdateDriver
    {
        //全局行为
        private GlobalBehaviour m_Behaviour;

        //自身实体
        private GameObject m_Entity;

        // Listeners whose deferred add has not run yet; a remove before it runs cancels the add.
        private readonly List<Action<float>> m_PendingUpdateListeners = new List<Action<float>>();
        private readonly List<Action<float>> m_PendingFixedUpdateListeners = new List<Action<float>>();
        private readonly List<Action<float>> m_PendingLateUpdateListeners = new List<Action<float>>();

        /// <summary>
        /// Recreates the entity if it was never made or has been destroyed, since Unity's
        /// overloaded null check treats a destroyed object as null.
        /// </summary>
        private GameObject _entity
        {
            get
            {
                if (m_Entity == null)
                {
                    MakeEntity();
                }

                return m_Entity;
            }
        }

        public override void OnInit()
        {
            MakeEntity();
        }

        private void MakeEntity()
        {
            // This guard stops OnInit and the lazy property from creating a second entity.
            if (m_Entity != null) return;

            m_Entity = new GameObject("[UpdateDriver]");
            m_Entity.SetActive(true);
            // Keeps the entity alive across scene loads, so listeners and coroutines survive scene
            // changes.
            GameObject.DontDestroyOnLoad(m_Entity);

            m_Behaviour = m_Entity.AddComponent<GlobalBehaviour>();
        }

        #region 协程
        // 启动协程
        public Coroutine StartCoroutine(string methodName)
        {
            // These calls use m_Behaviour directly and need the entity to exist already. Only
            // StopCoroutine(string) and StopAllCoroutines go through _entity, which creates the
            // entity first.
            return m_Behaviour.StartCoroutine(methodName);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return m_Behaviour.StartCoroutine(methodName, value);
        }

        /// <summary>
        /// A null routine returns null instead of starting anything.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;

            return m_Behaviour.StartCoroutine(routine);
        }

        // 停止协程
        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return;

            m_Behaviour.StopCoroutine(routine);
        }

        public void StopCoroutine(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
                return;

            if (_entity != null)
                m_Behaviour.StopCoroutine(methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
                return;

            m_Behaviour.StopCoroutine(routine);
        }

        public void StopAllCoroutines()
        {
            if (_entity != null)
                m_Behaviour.StopAllCoroutines();
        }

        #endregion

        #region DoLoopAction

        //监听循环
        public void AddUpdateListener(Action<float> action)
        {
            // The listener is recorded before the deferred step so that a Remove in the meantime
            // can find and cancel it. Example: Add(a) then Remove(a) in the same frame empties the
            // list, so the deferred step finds nothing and a is never subscribed.
            m_PendingUpdateListeners.Add(action);
            // Forget() starts the deferred step without awaiting it, so this method returns before
            // the subscription takes effect.
            AddUpdateListenerImp(action).Forget();
        }

        private async UniTaskVoid AddUpdateListenerImp(Action<float> action)
        {
            //加Yield是因为某些时候Awake中调用该方法 内部m_Behaviour尚未初始化完毕导致空指针
            await UniTask.Yield();
            // A Remove called before this runs has taken the listener out of the pending list.
            if (m_PendingUpdateListeners.Remove(action))
                m_Behaviour.AddUpdateListener(action);
        }

        //监听循环
        public void AddFixedUpdateListener(Action<float> action)
        {
            m_PendingFixedUpdateListeners.Add(action);
            AddFixedUpdateListenerImp(action).Forget();
        }

        /// <summary>
        /// Unlike the other two adds, this one yields to PlayerLoopTiming.LastEarlyUpdate rather
        /// than the default timing.
        /// </summary>
        private async UniTaskVoid AddFixedUpdateListenerImp(Action<float> action)
        {
            //加Yield是因为某些时候Awake中调用该方法 内部m_Behaviour尚未初始化完毕导致空指针
            await UniTask.Yield(PlayerLoopTiming.LastEarlyUpdate);
            // List.Remove takes out one matching entry. Adding the same delegate twice therefore
            // queues two entries, and each deferred step subscribes it once.
            if (m_PendingFixedUpdateListeners.Remove(action))
                m_Behaviour.AddFixedUpdateListener(action);
        }

        //监听循环
        public void AddLateUpdateListener(Action<float> action)
        {
            m_PendingLateUpdateListeners.Add(action);
            AddLateUpdateListenerImp(action).Forget();
        }

        async UniTaskVoid AddLateUpdateListenerImp(Action<float> action)
        {
            //加Yield是因为某些时候Awake中调用该方法 内部m_Behaviour尚未初始化完毕导致空指针
            await UniTask.Yield();
            if (m_PendingLateUpdateListeners.Remove(action))
                m_Behaviour.AddLateUpdateListener(action);
        }

        //取消监听update
        public void RemoveUpdateListener(Action<float> action)
        {
            // Not deferred, unlike Add: removing right after adding in the same frame cancels the
            // pending add.
            if (!m_PendingUpdateListeners.Remove(action))
                m_Behaviour.RemoveUpdateListener(action);
        }

        //取消监听fixedUpdate
        public void RemoveFixedUpdateListener(Action<float> action)
        {
            // If the delegate is still pending, only its pending entry is removed. Otherwise the
            // call goes to the component, where removing an absent delegate does nothing.
            if (!m_PendingFixedUpdateListeners.Remove(action))
                m_Behaviour.RemoveFixedUpdateListener(action);
        }

        //取消监听lateUpdate
        public void RemoveLateUpdateListener(Action<float> action)
        {
            if (!m_PendingLateUpdateListeners.Remove(action))
                m_Behaviour.RemoveLateUpdateListener(action);
        }

        //监听 OnApplicationPause
        public void AddOnApplicationPauseListener(Action<bool> action)
        {
            // Pause listeners are not deferred, so m_Behaviour must already exist when this is
            // called.
            m_Behaviour.AddOnApplicationPauseListener(action);
        }

        //取消监听 OnApplicationPause
        public void RemoveOnApplicationPauseListener(Action<bool> action)
        {
            m_Behaviour.RemoveOnApplicationPauseListener(action);
        }

        #endregion
        
        #region Shutdown
        
        public override void Shutdown()
        {
            if (m_Behaviour != null)
            {
                // Drops every subscriber before the object is destroyed.
                m_Behaviour.Release();
            }

            if (m_Entity != null)
            {
                // Unity destroys the object at the end of the current frame, not immediately.
                GameObject.Destroy(m_Entity);
            }

            // Clearing the field lets the _entity property build a fresh entity on its next use.
            m_Entity = null;
        }

        #endregion
       
    }
}
