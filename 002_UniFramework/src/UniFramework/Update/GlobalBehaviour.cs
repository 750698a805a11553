/*
 * A MonoBehaviour that passes Unity's per-frame callbacks and its pause callback on to code that
 * is not itself a component. Subscribers register through Add/Remove pairs. Each Unity message
 * invokes its event with the matching time step or pause flag. Release drops every subscriber at
 * once.
 */
using System;
using UnityEngine;

namespace UniFramework.Update
{
    /// <summary>
    /// 全局行为管理器（与生命周期无关）
    /// </summary>
    public class GlobalBehaviour : MonoBehaviour
    {
        //事件回调
        private event Action<float> UpdateEvent ;
        private event Action<float> FixedUpdateEvent;
        private event Action<float> LateUpdateEvent;
        
        //事件回调
        private event Action<bool> OnApplicationPauseEvent;

        /// <summary>
        /// Unity invokes this once per frame, and listeners receive Time.deltaTime, the seconds
        /// since the previous frame.
        /// </summary>
        void Update()
        {
            UpdateEvent?.Invoke(Time.deltaTime);
        }

        void FixedUpdate()
        {
            // Runs at the fixed physics step, possibly several times in one frame or not at all,
            // and passes Time.fixedDeltaTime.
            FixedUpdateEvent?.Invoke(Time.fixedDeltaTime);
        }

        void LateUpdate()
        {
            LateUpdateEvent?.Invoke(Time.deltaTime);
        }

        #region OnApplicationPause

        /// <summary>
        /// Unity calls this with true when the app is paused or sent to the background, and with
        /// false when it resumes.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            OnApplicationPauseEvent?.Invoke(pauseStatus);
        }
        
        #endregion

        /// <summary>
        /// 监听LateUpdate
        /// </summary>
        /// <param name="action"></param>
        public void AddLateUpdateListener(Action<float> action)
        {
            LateUpdateEvent += action;
        }

        /// <summary>
        /// Removing a delegate that was never added does nothing. For a delegate added twice, one
        /// call removes only one subscription.
        /// </summary>
        public void RemoveLateUpdateListener(Action<float> action)
        {
            LateUpdateEvent -= action;
        }
        
        /// <summary>
        /// 监听FixedUpdate
        /// </summary>
        /// <param name="action"></param>
        public void AddFixedUpdateListener(Action<float> action)
        {
            FixedUpdateEvent += action;
        }

        public void RemoveFixedUpdateListener(Action<float> action)
        {
            FixedUpdateEvent -= action;
        }
        
        /// <summary>
        /// 监听Update
        /// </summary>
        /// <param name="action"></param>
        public void AddUpdateListener(Action<float> action)
        {
            UpdateEvent += action;
        }
        
        public void RemoveUpdateListener(Action<float> action)
        {
            UpdateEvent -= action;
        }
        
        /// <summary>
        /// OnApplicationPause
        /// </summary>
        /// <param name="action"></param>
        public void AddOnApplicationPauseListener(Action<bool> action)
        {
            OnApplicationPauseEvent += action;
        }

        public void RemoveOnApplicationPauseListener(Action<bool> action)
        {
            OnApplicationPauseEvent -= action;
        }

        /// <summary>
        /// 释放掉所有引用
        /// </summary>
        public void Release()
        {
            // Assigning null removes all subscribers in one step, and later Add calls start again
            // from an empty list.
            UpdateEvent = null;
            FixedUpdateEvent = null;
            LateUpdateEvent = null;
            OnApplicationPauseEvent = null;
        }
    }
}
