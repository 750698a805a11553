/*
 * Starts the native SDK layer in a fixed order: it creates the native receiver and tool manager,
 * collects configs from every IInjector type found by reflection, applies each config through the
 * handler registered for its EConfigType, then initializes the event, ad, login and purchase
 * managers and finally runs post-init listeners. Each manager is therefore configured before its
 * DoInit runs. The INIT config is serialized to JSON and handed to discovered Apple bridges on
 * iPhone or to an Android helper class elsewhere, and skipped in the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SDK.Ad;
using SDK.Event;
using SDK.Login;
using SDK.NativeTool;
using SDK.Purchase;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace SDK.Common
{
    public static class NativeMgr
    {
        /// <summary>
        /// Holds at most one config per EConfigType; filled by DoInjectConfig(IELConfig) and read
        /// by DoInitAllSDK and GetConfig.
        /// </summary>
        private static readonly Dictionary<EConfigType, IELConfig> CONFIG_LIST =
            new Dictionary<EConfigType, IELConfig>(64);

        public static void Init()
        {
            Debug.Log("NativeMgr Init");
            NativeReceiver.instance.DoInit();
            NativeToolMgr.INSTANCE.DoInit();
            
            DoInjectConfig();
            DoInitAllSDK();
        }

        private static void DoInjectConfig()
        {
            foreach (var injector in DoScanConfig())
            {
                injector.DoInject();
            }
        }

        /// <summary>
        /// Creates one instance of every concrete IInjector type in this assembly through its
        /// public parameterless constructor; the query is lazy, so instances are made while
        /// DoInjectConfig iterates.
        /// </summary>
        private static IEnumerable<IInjector> DoScanConfig()
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(t =>
                typeof(IInjector).IsAssignableFrom(t) &&
                !t.IsInterface &&
                !t.IsAbstract
                // As Activator make instance here,so can not use abstract class.
            ).Select(Activator.CreateInstance).Cast<IInjector>();
        }

        public static void DoInjectConfig(IELConfig config)
        {
            // Dictionary.Add throws ArgumentException when a config of the same type is already
            // stored, so two injectors for one type, or a second Init, fail here.
            CONFIG_LIST.Add(config.GetConfigType(), config);
        }

        /// <summary>
        /// Config types without an entry here are stored but never applied.
        /// </summary>
        private static readonly Dictionary<EConfigType, Action<IELConfig>> CONFIG_ACTION_LIST
            = new Dictionary<EConfigType, Action<IELConfig>>(64)
            {
                { EConfigType.INIT, InitSDK },

                { EConfigType.AD, InitAd },
                { EConfigType.EVENT, InitEvent },
                { EConfigType.LOGIN, InitLogin },
                { EConfigType.PURCHASE, InitPurchase },
            };

        private static void DoInitAllSDK()
        {
            // Handlers run in the dictionary's enumeration order, and all finish before any
            // manager's DoInit below.
            foreach (var mConfig in CONFIG_LIST)
            {
                if (CONFIG_ACTION_LIST.ContainsKey(mConfig.Key))
                {
                    CONFIG_ACTION_LIST[mConfig.Key].Invoke(mConfig.Value);
                }
            }

            EventMgr.INSTANCE.DoInit();
            AdMgr.INSTANCE.DoInit();
            LoginMgr.INSTANCE.DoInit();
            PurchaseMgr.INSTANCE.DoInit();
            // Listeners fire only here, so ones added through OnPostInit after this point are not
            // called.
            OnPostInitActionList.Invoke();
        }

        private static void InitSDK(IELConfig config)
        {
            var initConfig = config as InitConfig;
            if (initConfig != null)
            {
                var jsonStr = JsonUtil.ToString(initConfig);
                // Uses Debug.Log directly, so the config JSON is printed even when ELogger output
                // is off.
                Debug.Log("iOS initConfig:" + jsonStr);
                if (NativeConfig.IS_EDITOR)
                {
                    ELogger.Log("EL NativeMgr ===> Is Editor And DoNothing");
                    return;
                }

                // On iOS the Apple bridges take the config instead of the Android helper.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    InitSDK(jsonStr);
                    return;
                }

                // Reached on any non-editor platform other than iPhone; the using block disposes
                // the Java class handle after the static call.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.el.el_library.SDKHelper"))
                {
                    jc.CallStatic("DoInit", jsonStr);
                }
            }
            else
            {
                ELogger.LogError("无法加载有效配置！");
            }
        }

        private static void InitSDK(string jsonStr)
        {
            foreach (var bridge in DoScanConfigInitSdk())
            {
                bridge.InitSdk(jsonStr);
            }
        }

        /// <summary>
        /// Same reflection pattern as DoScanConfig: each concrete IAppleBridge gets a fresh
        /// instance and every one receives the JSON.
        /// </summary>
        private static IEnumerable<IAppleBridge> DoScanConfigInitSdk()
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(t =>
                typeof(IAppleBridge).IsAssignableFrom(t) &&
                !t.IsInterface &&
                !t.IsAbstract
                // As Activator make instance here,so can not use abstract class.
            ).Select(Activator.CreateInstance).Cast<IAppleBridge>();
        }

        private static void InitLogin(IELConfig config)
        {
            // Each handler silently ignores a config of the wrong class; purchase, ad and event
            // below follow the same pattern.
            var lConfig = config as LoginConfig;
            if (lConfig == null) return;
            LoginMgr.INSTANCE.DoConfig(lConfig);
        }

        private static void InitPurchase(IELConfig config)
        {
            var pConfig = config as PurchaseConfig;
            if (pConfig == null) return;
            PurchaseMgr.INSTANCE.DoConfig(pConfig);
        }

        private static void InitAd(IELConfig config)
        {
            var aConfig = config as AdConfig;
            if (aConfig == null) return;
            AdMgr.INSTANCE.DoConfig(aConfig);
        }

        private static void InitEvent(IELConfig config)
        {
            var eConfig = config as EventConfig;
            if (eConfig == null) return;
            EventMgr.INSTANCE.DoConfig(eConfig);
        }

        private static IELConfig GetConfig<T>(EConfigType type) where T : class, IELConfig
        {
            if (CommonUtils.IsNullOrEmpty(CONFIG_LIST))
            {
                return null;
            }

            return CONFIG_LIST.ContainsKey(type) ? CONFIG_LIST[type] as T : null;
        }

        public static void OnPostInit(UnityAction action)
        {
            OnPostInitActionList.AddListener(action);
        }

        private static readonly UnityEvent OnPostInitActionList = new UnityEvent();
    }
}
