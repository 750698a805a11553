/*
 * Fans out analytics calls to every event backend found in this assembly and reports the user's
 * attribution network as a user property. The static constructor fills ENTITY_LIST once with an
 * instance of each concrete IMainEventMgr type other than EventMgr and IUnScanable types, and
 * registers the attribution listener. Each public call forwards its arguments to every entry. The
 * attribution is logged only after DoInit: SetUserAttribute before that only stores the value, and
 * DoInit sends it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Reflection;
using SDK.Common;
using UnityEngine.Events;
using UniFramework.Utils;
using UnityEngine.SceneManagement;

namespace SDK.Event
{
    public class EventMgr : IMainEventMgr
    {
        public static readonly EventMgr INSTANCE = new EventMgr();

        /// <summary>
        /// Static and filled once by the static constructor, in the order the reflection scan
        /// returns types.
        /// </summary>
        private static readonly List<IMainEventMgr> ENTITY_LIST = new List<IMainEventMgr>();

        /// <summary>
        /// Defaults to network "unset", so DoInit sends that value when no attribution was set
        /// earlier.
        /// </summary>
        public EAttribute attribute = new EAttribute
        {
            network = "unset",
        };

        /// <summary>
        /// Gate for TryLogAttribute; set only by DoInit, after every backend has been initialized.
        /// </summary>
        private bool hadInit;

        public static readonly UnityEvent<EAttribute> onAttributeChange = new UnityEvent<EAttribute>();

        /// <summary>
        /// Runs after the static field initializers, so INSTANCE, ENTITY_LIST and onAttributeChange
        /// already exist when the scan and listener registration happen.
        /// </summary>
        static EventMgr()
        {
            DoInitPlatform();
            onAttributeChange.AddListener(OnAttributeChange);
        }

        public void DoConfig(EventConfig config)
        {
        }

        public void DoInit()
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.DoInit(); });
            hadInit = true;
            // hadInit must be set before this call, otherwise the stored attribute would be
            // skipped.
            TryLogAttribute();
        }

        public void LogEvent(string eventName, Dictionary<string, object> msg = null)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.LogEvent(eventName, msg); });
        }

        public void LogEvent(string eventName, string msg)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.LogEvent(eventName, msg); });
        }

        public void LogEventByKey(string eventKey, Dictionary<string, object> msg = null)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.LogEventByKey(eventKey, msg); });
        }

        public void SetSuperProperties(string jsonStr)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.SetSuperProperties(jsonStr); });
        }

        public void LogError(string msg)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.LogError(msg); });
        }

        private static void DoInitPlatform()
        {
            foreach (var mgr in DoScanPlatforms())
            {
                ENTITY_LIST.Add(mgr);
            }
        }

        private static IEnumerable<IMainEventMgr> DoScanPlatforms()
        {
            // Excluding EventMgr keeps the aggregator from adding a copy of itself, and excluding
            // IUnScanable keeps wrappers such as AFEventMgr out; each match needs a public
            // parameterless constructor.
            return Assembly.GetExecutingAssembly().GetTypes().Where(t =>
                typeof(IMainEventMgr).IsAssignableFrom(t) &&
                !t.IsInterface &&
                !t.IsAbstract &&
                t != typeof(EventMgr) &&
                !typeof(Code.SDK.IUnScanable).IsAssignableFrom(t)
                // As Activator make instance here,so can not use abstract class.
            ).Select(Activator.CreateInstance).Cast<IMainEventMgr>();
        }

        public void Login(string userId)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.Login(userId); });
        }

        public void Logout()
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.Logout(); });
        }

        public void Identify(string userId)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.Identify(userId); });
        }

        public void user_set(string key, object value)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.user_set(key, value); });
        }

        public void user_setOnce(string key, object value)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.user_setOnce(key, value); });
        }

        public void user_add(string key, float value)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.user_add(key, value); });
        }

        public void user_append(string key, object value)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.user_append(key, value); });
        }

        public void user_unset(string[] key)
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.user_unset(key); });
        }

        public void user_delete()
        {
            CommonUtils.IterateList(ENTITY_LIST, mgr => { mgr.user_delete(); });
        }

        public void SetUserAttribute(EAttribute eAttribute)
        {
            // A null argument is stored but not logged, because TryLogAttribute returns on null.
            attribute = eAttribute;

            onAttributeChange.Invoke(attribute);
        }

        /// <summary>
        /// Static listener, so it always reads INSTANCE's attribute and init flag, whichever
        /// instance raised the event.
        /// </summary>
        private static void OnAttributeChange(EAttribute arg0)
        {
            INSTANCE.TryLogAttribute();
        }

        private void TryLogAttribute()
        {
            if (!hadInit)
            {
                return;
            }

            if (attribute == null)
            {
                return;
            }

            // Only the network field is sent, under the key shown, to every backend through
            // user_set.
            user_set("AdjustAttribution", attribute.network);
        }
    }

    /// <summary>
    /// Attribution fields; costAmount is nullable so a missing cost stays null instead of 0.
    /// </summary>
    public class EAttribute
    {
        public string adid { get; set; }

        public string network { get; set; }

        public string adgroup { get; set; }

        public string campaign { get; set; }

        public string creative { get; set; }

        public string clickLabel { get; set; }

        public string trackerName { get; set; }

        public string trackerToken { get; set; }

        public string costType { get; set; }

        public double? costAmount { get; set; }

        public string costCurrency { get; set; }

        public string fbInstallReferrer { get; set; }
    }
}
