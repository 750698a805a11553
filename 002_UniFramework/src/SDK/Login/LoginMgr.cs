/*
 * Registers one login backend per ELoginTypeEnum when the type is first used and routes each call
 * to the backend for the requested type. A missing backend is not an error: actions do nothing,
 * IsLogin returns false and the getters return null. Native sign-in results arrive through
 * OnNativeCallBack and go to ON_LOGIN_RESULT subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Login
{
    public class LoginMgr : IPlatformLoginMgr
    {
        public static readonly LoginMgr INSTANCE = new LoginMgr();

        private static readonly Dictionary<ELoginTypeEnum, IMainLoginMgr> ENTITY_LIST = new Dictionary<ELoginTypeEnum, IMainLoginMgr>();
        /// <summary>
        /// Holds at most one config per login type; DoConfig adds to it.
        /// </summary>
        private static readonly Dictionary<ELoginTypeEnum, LoginConfig> CONFIG_LIST = new Dictionary<ELoginTypeEnum, LoginConfig>();

        static LoginMgr()
        {
            DoInitPlatform();
        }

        public void DoLogin(ELoginTypeEnum type)
        {
            GetEntity(type)?.DoLogin();
        }

        public void DoLogout(ELoginTypeEnum type)
        {
            GetEntity(type)?.DoLogout();
        }

        public bool IsLogin(ELoginTypeEnum type)
        {
            // The ?? turns a missing backend into false.
            return GetEntity(type)?.IsLogin() ?? false;
        }

        public string GetAssetToken(ELoginTypeEnum type)
        {
            return GetEntity(type)?.GetAssetToken();
        }

        public string GetUserId(ELoginTypeEnum type)
        {
            return GetEntity(type)?.GetUserId();
        }

        public string GetUserName(ELoginTypeEnum type)
        {
            return GetEntity(type)?.GetUserName();
        }

        public string GetPhotoUrl(ELoginTypeEnum type)
        {
            return GetEntity(type)?.GetPhotoUrl();
        }

        private static IEnumerable<IMainLoginMgr> DoScanPlatforms()
        {
            // Each concrete IMainLoginMgr type other than LoginMgr is created through its public
            // parameterless constructor.
            return Assembly.GetExecutingAssembly().GetTypes().Where(t =>
                typeof(IMainLoginMgr).IsAssignableFrom(t) &&
                !t.IsInterface &&
                !t.IsAbstract &&
                t != typeof(LoginMgr)
                // As Activator make instance here,so can not use abstract class.
            ).Select(Activator.CreateInstance).Cast<IMainLoginMgr>();
        }

        private static void DoInitPlatform()
        {
            foreach (var mgr in DoScanPlatforms())
            {
                // Keyed by the type each backend reports; two backends reporting the same type
                // make Add throw, failing the static constructor and every later use of LoginMgr.
                ENTITY_LIST.Add(mgr.GetLoginType(), mgr);
            }
        }

        public void DoInit()
        {
            foreach (var one in ENTITY_LIST)
            {
                GetEntity(one.Key)?.DoInit();
            }
        }

        public void DoConfig(LoginConfig config)
        {
            var type = config.GetLoginType();
            // Add throws if a config for this login type is already stored.
            CONFIG_LIST.Add(type, config);
        }

        public static ILoginMgr GetEntity(ELoginTypeEnum type)
        {
            if (CommonUtils.IsNullOrEmpty(ENTITY_LIST))
            {
                return null;
            }

            return ENTITY_LIST.ContainsKey(type) ? ENTITY_LIST[type] : null;
        }

        public static void OnNativeCallBack(SignCallBackMsg msg)
        {
            var jsonStr = JsonUtil.ToString(msg);
            ELogger.Log("OnSignCallBack = " + jsonStr);
            // With no subscribers the null-conditional invoke does nothing, and the result is only
            // logged.
            ON_LOGIN_RESULT?.Invoke(msg);
        }

        public static ELoginResultDelegate ON_LOGIN_RESULT;
    }
}
