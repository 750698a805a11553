/*
 * Routes ad requests to one platform implementation and fans ad events back out to listeners. On
 * first use, the static constructor scans the executing assembly for each concrete IMainAdMgr
 * other than AdMgr. It creates one of each and files it under the platform type that instance
 * reports. The singleton's IMainAdMgr methods forward to the implementation filed under AdMgr's
 * own platform type, and do nothing when none is filed. Implementations report back through the
 * static OnAdEvent overloads, which all end in one that wraps the data in an EAdCallBack. That
 * overload then calls the listeners registered for the event's AdType, followed by the catch-all
 * AdType.NONE listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UniFramework.Utils;
using UnityEngine.Events;

namespace SDK.Ad
{
    /// <summary>
    /// 广告组件
    /// </summary>
    public class AdMgr : IMainAdMgr
    {
        /// <summary>
        /// Field initializers run before the static constructor body, so this instance exists
        /// before ENTITY_LIST is filled. Its constructor does no work, so nothing reads the table
        /// early.
        /// </summary>
        public static readonly AdMgr INSTANCE = new AdMgr();

        /// <summary>
        /// 厂家广告实体列表
        /// </summary>
        private static readonly Dictionary<AdPlatformType, IMainAdMgr> ENTITY_LIST;

        /// <summary>
        /// 广告初始化成功回调
        /// </summary>
        public static readonly UnityEvent OnAdInit = new UnityEvent();

        /// <summary>
        /// OnAdInitSuccess sets this flag. Code that subscribes to OnAdInit after initialization
        /// can check it, because a UnityEvent does not replay past invocations.
        /// </summary>
        public static bool isAdInit = false;

        //广告事件回调
        private static readonly Dictionary<AdType, EAdDelegate> ON_AD_CALL_BACK_DICT = new Dictionary<AdType, EAdDelegate>();

        /// <summary>
        /// The lookup runs on every access instead of being cached. It yields null when no
        /// implementation is filed for the platform type, which turns each forwarding call below
        /// into a no-op.
        /// </summary>
        private IMainAdMgr mgr
        {
            get
            {
                var adType = GetAdPlatformType();
                if (!ENTITY_LIST.ContainsKey(adType))
                {
                    return null;
                }

                return ENTITY_LIST[adType];
            }
        }

        /// <summary>
        /// This is the key that mgr looks up. It is fixed at NONE, so requests go to whichever
        /// implementation reports NONE, such as EditorAdMgr.
        /// </summary>
        public AdPlatformType GetAdPlatformType()
        {
            return AdPlatformType.NONE;
        }

        /// <summary>
        /// Runs once, before AdMgr is first used. If scanning or creating a platform throws, the
        /// exception surfaces as a TypeInitializationException and AdMgr cannot be used.
        /// </summary>
        static AdMgr()
        {
            ENTITY_LIST = new Dictionary<AdPlatformType, IMainAdMgr>();
            DoInitPlatform();
        }

        private static void DoInitPlatform()
        {
            foreach (var mgr in DoScanPlatforms())
            {
                // Dictionary.Add throws on a duplicate key, so two implementations reporting the
                // same AdPlatformType make the static constructor fail.
                ENTITY_LIST.Add(mgr.GetAdPlatformType(), mgr);
            }
        }

        private static IEnumerable<IMainAdMgr> DoScanPlatforms()
        {
            // Activator.CreateInstance needs a public parameterless constructor on each matching
            // type. AdMgr is excluded so it is never filed as its own forwarding target.
            return Assembly.GetExecutingAssembly().GetTypes().Where(
                t => typeof(IMainAdMgr).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract &&
                     t != typeof(AdMgr)).Select(Activator.CreateInstance).Cast<IMainAdMgr>();
        }

        /// <summary>
        /// The flag is set before the event is invoked, so listeners that read isAdInit inside the
        /// callback already see true.
        /// </summary>
        public static void OnAdInitSuccess()
        {
            isAdInit = true;
            OnAdInit.Invoke();
        }

        /// <summary>
        /// 添加广告监听
        /// </summary>
        /// <param name="adType">广告类型，当不区分 ADType 时　传AdType.NONE</param>
        /// <param name="callBack">回调</param>
        public static void AddListener(AdType adType, EAdDelegate callBack)
        {
            // Delegates are combined with +=, so callbacks run in the order they were added, and
            // adding the same callback twice makes it run twice.
            if (ON_AD_CALL_BACK_DICT.ContainsKey(adType))
            {
                ON_AD_CALL_BACK_DICT[adType] += callBack;
            }
            else
            {
                ON_AD_CALL_BACK_DICT.Add(adType, callBack);
            }
        }

        /// <summary>
        /// 移除广告监听
        /// </summary>
        /// <param name="adType">广告类型</param>
        public static void RemoveListener(AdType adType, EAdDelegate callBack)
        {
            if (!ON_AD_CALL_BACK_DICT.ContainsKey(adType))
            {
                return;
            }

            // Subtraction removes the last matching occurrence. When the last callback goes, the
            // key stays with a null value, which is why OnAdEvent invokes with ?.
            ON_AD_CALL_BACK_DICT[adType] -= callBack;
        }

        /// <summary>
        /// 移除广告监听
        /// </summary>
        /// <param name="adType">广告类型，当传AdType.NONE　移除该类型所有监听</param>
        public static void ClearListener(AdType adType)
        {
            if (!ON_AD_CALL_BACK_DICT.ContainsKey(adType))
            {
                return;
            }

            // Drops every callback for exactly this key. Passing NONE clears only the catch-all
            // listeners, not those filed under other types.
            ON_AD_CALL_BACK_DICT.Remove(adType);
        }


        /// <summary>
        /// 广告事件
        /// </summary>
        /// <param name="adName">AdType 类型　也可以传自定义标识</param>
        /// <param name="eventName">EAdEvent 类型　也可以传自定义标识</param>
        /// <param name="adPlaceId"></param>
        /// <param name="extra"></param>
        public static void OnAdEvent(string adName,
                                     string eventName,
                                     string adPlaceId,
                                     string extra = "")
        {
            var eventType = AdEventTypeHelper.GetEventTypeWithName(eventName);
            OnAdEvent(adName, eventType, adPlaceId, extra);
        }


        /// <summary>
        /// 广告事件
        /// </summary>
        /// <param name="adName">AdType 类型　也可以传自定义标识</param>
        /// <param name="eventType">EAdEvent 类型　也可以传自定义标识</param>
        /// <param name="adPlaceId"></param>
        /// <param name="extra"></param>
        public static void OnAdEvent(string adName,
                                     AdEventType eventType,
                                     string adPlaceId,
                                     string extra = "")
        {
            // The ad name is mapped to AdType here. Every string-accepting overload converts its
            // names and ends in the (AdType, AdEventType) overload.
            OnAdEvent(AdTypeHelper.GetTypeWithName(adName),eventType, adPlaceId, extra);
        }

        /// <summary>
        /// 广告事件
        /// </summary>
        /// <param name="type">AdType 类型</param>
        /// <param name="eventName">EAdEvent 类型　也可以传自定义标识</param>
        /// <param name="adPlaceId"></param>
        /// <param name="extra"></param>
        public static void OnAdEvent(AdType type,
                                     string eventName,
                                     string adPlaceId,
                                     string extra = "")
        {
            var eventType = AdEventTypeHelper.GetEventTypeWithName(eventName);
            OnAdEvent(type, eventType, adPlaceId, extra);
        }

        /// <summary>
        /// 广告事件
        /// </summary>
        /// <param name="type">AdType 类型</param>
        /// <param name="eventType">EAdEvent 类型　也可以传自定义标识</param>
        /// <param name="adPlaceId"></param>
        /// <param name="extra"></param>
        public static void OnAdEvent(AdType type,
                                     AdEventType eventType,
                                     string adPlaceId,
                                     string extra = "")
        {
            SDK.Common.ELogger.LogFormat("ESDK AdMgr =====> OnAdEvent: {0}//{1}//{2}", type, AdEventTypeHelper.GetEventName(eventType), adPlaceId);
            var msg = new EAdCallBack(type, eventType, adPlaceId, extra);
            if (ON_AD_CALL_BACK_DICT.ContainsKey(type))
            {
                ON_AD_CALL_BACK_DICT[type]?.Invoke(msg);
            }

            // Catch-all listeners run after the type-specific ones, and the type != NONE check
            // keeps them from running twice for a NONE event. Example: a REWARD close event with
            // listeners on REWARD and on NONE calls the REWARD listeners first, then the NONE
            // listeners, both with the same message.
            if (type != AdType.NONE && ON_AD_CALL_BACK_DICT.ContainsKey(AdType.NONE))
            {
                ON_AD_CALL_BACK_DICT[AdType.NONE]?.Invoke(msg);
            }
        }

        #region -- IAdMgr 接口　具体广告平台需要实现的类　－－

        public void DoInit()
        {
            mgr?.DoInit();
        }

        public void DoConfig(AdConfig config)
        {
            mgr?.DoConfig(config);
        }

        public void LoadRewardAd(string adPlaceId)
        {
            mgr?.LoadRewardAd(adPlaceId);
        }

        public void ShowRewardAd(string adPlaceId)
        {
            mgr?.ShowRewardAd(adPlaceId);
        }

        public void LoadBannerAd(string adPlaceId)
        {
            mgr?.LoadBannerAd(adPlaceId);
        }

        public void ShowBannerAd(string adPlaceId)
        {
            mgr?.ShowBannerAd(adPlaceId);
        }

        public void HideBannerAd(string adPlaceId)
        {
            mgr?.HideBannerAd(adPlaceId);
        }

        public void LoadInterAd(string adPlaceId)
        {
            mgr?.LoadInterAd(adPlaceId);
        }

        public void ShowInterAd(string adPlaceId)
        {
            mgr?.ShowInterAd(adPlaceId);
        }

        public void LoadNativeAd(string adPlaceId)
        {
            mgr?.LoadNativeAd(adPlaceId);
        }

        public void ShowNativeAd(string adPlaceId)
        {
            mgr?.ShowNativeAd(adPlaceId);
        }

        public void HideNativeAd(string adPlaceId)
        {
            mgr?.HideNativeAd(adPlaceId);
        }

        public bool IsLoad(string adPlaceId)
        {
            // Reports false when no implementation is filed for the platform type.
            return mgr?.IsLoad(adPlaceId) ?? false;
        }

        #endregion
    }

    /// <summary>
    /// Read-only event record handed to listeners. msg is set only for load-failure events and
    /// revenueMsg only for revenue events; every other event leaves both null.
    /// </summary>
    public class EAdCallBack
    {
        public readonly string             adPlaceId;
        public readonly AdEventType        eventType;
        public readonly EAdLoadFailedMsg   msg;
        public readonly EAdRevenuePainedMsg revenueMsg;
        public readonly AdType             adType;

        public EAdCallBack(AdType adType, AdEventType adEventType, string placeId, string extra = "")
        {
            this.adType  = adType;
            eventType = adEventType;
            adPlaceId = placeId;
            // The extra text of a load failure or a revenue event is its payload, as JSON.
            if (adEventType == AdEventType.ON_AD_LOAD_FAILED)
                msg = JsonUtil.ToObject<EAdLoadFailedMsg>(extra);
            else if (adEventType == AdEventType.ON_AD_REVENUE_PAINED)
                revenueMsg = JsonUtil.ToObject<EAdRevenuePainedMsg>(extra);
        }
    }
}
