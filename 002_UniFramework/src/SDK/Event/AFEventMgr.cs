/*
 * Singleton facade that forwards event and user-property calls to one AFAndroidEventMgr, created
 * in its constructor and used on every platform. It implements IUnScanable, which EventMgr's
 * reflection scan excludes, so it is never auto-registered there and is reached through INSTANCE
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SDK.Event
{
    public class AFEventMgr : IMainEventMgr, Code.SDK.IUnScanable
    {
        public static readonly AFEventMgr INSTANCE = new AFEventMgr();

        /// <summary>
        /// Readonly and set once in the constructor, so every forwarded call shares this one inner
        /// instance.
        /// </summary>
        public readonly IEventMgr mgr;

        public AFEventMgr()
        {
            mgr = new AFAndroidEventMgr();
        }

        /// <summary>
        /// DoConfig and LogEventByKey are not forwarded; every other member delegates straight to
        /// mgr.
        /// </summary>
        public void DoConfig(EventConfig config)
        {
        }

        public void DoInit()
        {
            // Only the wrapped manager is initialized; no flag here records that it ran.
            mgr.DoInit();
        }

        public void LogEvent(string eventName, Dictionary<string, object> msg = null)
        {
            mgr.LogEvent(eventName, msg);
        }

        public void LogEvent(string eventName, string msg)
        {
            mgr.LogEvent(eventName, msg);
        }

        public void LogEventByKey(string eventKey, Dictionary<string, object> msg = null)
        {
        }

        public void SetSuperProperties(string jsonStr)
        {
            mgr.SetSuperProperties(jsonStr);
        }

        public void LogError(string error)
        {
            mgr.LogError(error);
        }

        public void Login(string userId)
        {
            mgr.Login(userId);
        }

        public void Logout()
        {
            mgr.Logout();
        }

        public void Identify(string userId)
        {
            mgr.Identify(userId);
        }

        public void user_set(string key, object value)
        {
            mgr.user_set(key, value);
        }

        public void user_setOnce(string key, object value)
        {
            mgr.user_setOnce(key, value);
        }

        public void user_add(string key, float value)
        {
            mgr.user_add(key, value);
        }

        public void user_append(string key, object value)
        {
            mgr.user_append(key, value);
        }

        public void user_unset(string[] key)
        {
            mgr.user_unset(key);
        }

        public void user_delete()
        {
            mgr.user_delete();
        }
    }
}
