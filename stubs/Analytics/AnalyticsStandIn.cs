// Stand-in for the analytics service (the provider EventMgr registers on a device, behind IMainEventMgr), written from the project's callers.
// Nothing is sent anywhere: each call is written to the log.
// Linked into UniFramework (see UniFramework.csproj) so that EventMgr's scan finds it.
using System.Collections.Generic;
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Event
{
    public class AnalyticsStandIn : IMainEventMgr
    {
        private static void Log(string what, object data = null) => ELogger.Log($"Analytics ===> {what} {(data == null ? "" : JsonUtil.ToString(data))}");

        public void DoConfig(EventConfig config) { }
        public void DoInit() => Log("init");
        public void LogEvent(string eventName, Dictionary<string, object> msg = null) => Log(eventName, msg);
        public void LogEvent(string eventName, string msg) => Log(eventName, msg);
        public void LogEventByKey(string eventKey, Dictionary<string, object> msg = null) => Log(eventKey, msg);
        public void SetSuperProperties(string jsonStr) => Log("super_properties", jsonStr);
        public void Login(string userId) => Log("login", userId);
        public void Logout() => Log("logout");
        public void Identify(string userId) => Log("identify", userId);
        public void user_set(string key, object value) => Log("user_set " + key, value);
        public void user_setOnce(string key, object value) => Log("user_setOnce " + key, value);
        public void user_add(string key, float value) => Log("user_add " + key, value);
        public void user_append(string key, object value) => Log("user_append " + key, value);
        public void user_unset(string[] key) => Log("user_unset", key);
        public void user_delete() => Log("user_delete");
        public void LogError(string msg) => Log("error", msg);
    }
}
