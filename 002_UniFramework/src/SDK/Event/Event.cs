/*
 * Declares the analytics contract: a record for one tracking call, the kinds of tracking call, and
 * a manager interface. The manager takes a config and an init call, logs events by name or by key,
 * and handles login, logout, identity, super properties and user properties.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UniFramework.Update;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;

namespace SDK.Event
{
    /// <summary>
    /// One tracking call holds its kind, event name, parameter map and user id, plus the two flags
    /// toOfficial and isOnce.
    /// </summary>
    public struct EEventData
    {
        public EEventEnum type;
        public string eventName;
        public Dictionary<string, object> value;
        public string userId;
        public bool toOfficial;
        public bool isOnce;
    }

    /// <summary>
    /// 打点类型
    /// </summary>
    public enum EEventEnum
    {
        //普通
        Common,

        //属性
        Attribute,

        //登录
        Login,

        //登出
        LoginOut,
    }

    public interface IEventMgr
    {
        public void DoConfig(EventConfig config);
        public void DoInit();

        public void LogEvent(string eventName, Dictionary<string, object> msg = null);

        public void LogEvent(string eventName, string msg);

        public void LogEventByKey(string eventKey, Dictionary<string, object> msg = null);

        public void SetSuperProperties(string jsonStr);

        public void Login(string userId);

        public void Logout();

        public void Identify(string userId);

        public void user_set(string key, object value);

        public void user_setOnce(string key, object value);

        public void user_add(string key, float value);

        public void user_append(string key, object value);

        public void user_unset(string[] key);

        public void user_delete();
        
        public void LogError(string msg);
    }
}
