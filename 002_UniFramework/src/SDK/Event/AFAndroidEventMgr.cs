/*
 * Event sink that normalizes payloads step by step: a JSON string is parsed into an object
 * dictionary, and an object dictionary is flattened into a string dictionary by calling ToString
 * on each value, each step handing off to the next LogEvent overload.
 */
using System;
using System.Collections.Generic;
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Event
{
    public class AFAndroidEventMgr : IEventMgr
    {
        public void DoConfig(EventConfig config)
        {
        }

        public void DoInit()
        {
        }

        public void LogEvent(string eventName, Dictionary<string, object> msg = null)
        {
            Dictionary<string, string> tmp = new Dictionary<string, string>();
            if (msg != null)
                foreach (var one in msg)
                {
                    // A null value makes ToString throw; the exception is swallowed and that key
                    // is dropped, e.g. {"level": 3, "tag": null} becomes {"level": "3"}.
                    try
                    {
                        tmp.Add(one.Key, one.Value.ToString());
                    }
                    catch (Exception e)
                    {
                    }
                }

            // tmp is a Dictionary<string, string>, so this resolves to the string-dictionary
            // overload rather than back to this method.
            LogEvent(eventName, tmp);
        }

        public void LogEvent(string eventName, string msg)
        {
            try
            {
                // The parsed object dictionary then goes through the flattening overload above.
                var json = JsonUtil.ToObject<Dictionary<string, object>>(msg);
                LogEvent(eventName, json);
            }
            catch (Exception e)
            {
                // A parse failure is written to the console and rethrown, so the caller still sees
                // the exception.
                Console.WriteLine(e);
                throw;
            }
        }

        public void LogEventByKey(string eventKey, Dictionary<string, object> msg = null)
        {
        }

        public void LogEvent(string eventName, Dictionary<string, string> msg = null)
        {
            if (CommonUtils.IsNullOrEmpty(msg))
            {
                msg = new Dictionary<string, string>();
            }
        }

        public void SetSuperProperties(string jsonStr)
        {
        }

        public void LogError(string msg)
        {
        }

        public void Login(string userId)
        {
        }

        public void Logout()
        {
        }

        public void Identify(string userId)
        {
        }

        public void user_set(string key, object value)
        {
        }

        public void user_setOnce(string key, object value)
        {
        }

        public void user_add(string key, float value)
        {
        }

        public void user_append(string key, object value)
        {
        }

        public void user_unset(string[] key)
        {
        }

        public void user_delete()
        {
        }
    }
}
