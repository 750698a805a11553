/*
 * Declares the contract of the ad module: kinds of ad events and ad formats, string keys for
 * callback names and ad-type names, a manager interface that loads, shows and hides ads by
 * placement id for each format, and a listener interface that receives per-placement load, show,
 * click, close and reward callbacks. A manager also reports its ad platform and whether a
 * placement has loaded. A listener reports its own name and format and whether it is in use, and
 * can be disposed.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace SDK.Ad
{
    /// <summary>
    /// Callback signature that hands one EAdCallBack value to the receiver.
    /// </summary>
    public delegate void EAdDelegate(EAdCallBack callBack);

    /// <summary>
    /// 广告回调事件类型
    /// </summary>
    public enum AdEventType
    {
        /// <summary>
        /// Members after NONE count up from 1 in declaration order, so ON_AD_REWARDED is 1 and
        /// ON_AD_REVENUE_PAINED is 10.
        /// </summary>
        NONE = 0,
        ON_AD_REWARDED, //广告播放完成 激励视频
        ON_AD_LOADING, //正在加载中
        ON_AD_CLOSED, //广告关闭
        ON_AD_SHOWED,
        ON_AD_SHOW_FAILED,
        ON_AD_CLICKED, //点击了广告
        ON_AD_LOADED, //广告已加载
        ON_AD_LOAD_FAILED, //广告加载失败
        ON_AD_IMPRESSION,
        ON_AD_REVENUE_PAINED,

        // Short names used by the game's callbacks; each equals the event it names.
        FAILED = ON_AD_LOAD_FAILED,
        REVENUE = ON_AD_REVENUE_PAINED,
        REWARD_CLOSE = ON_AD_CLOSED,
    }

    public enum AdType
    {
        NONE = 0,
        REWARD,
        INTER,
        BANNER,
        NATIVE,

        /// <summary>
        /// Listener key for every ad type (the same catch-all key as NONE).
        /// </summary>
        ALL = NONE,
        /// <summary>
        /// Alias of REWARD with the same value, so a switch cannot have case labels for both names.
        /// </summary>
        Rewarded = REWARD,
    }

    public static class AdConstants
    {
        public const string OnAdRewarded = "OnAdRewarded";

        //广告关闭监听
        public const string OnAdClosed = "OnAdClosed";

        //广告展示监听
        public const string OnAdShowed = "OnAdShowed";

        //广告单击监听
        public const string OnAdClicked = "OnAdClicked";

        //广告加载完成监听
        public const string OnAdLoaded = "OnAdLoaded";

        //广告加载失败监听
        public const string OnAdLoadFailed = "OnAdLoadFailed";

        public const string OnAdImpression = "OnAdImpression";

        //广告展示失败监听
        public const string OnAdShowFailed = "OnAdShowFailed";

        /// <summary>
        /// Unlike the other callback keys, this value starts with a lowercase letter, so string
        /// lookups must match it exactly.
        /// </summary>
        public const string onAdRevenuePained = "onAdRevenuePained";

        public const string OnAdLoading = "OnAdLoading";

        public const string AD_TYPE_REWARD = "rewardAd";

        public const string AD_TYPE_BANNER = "bannerAd";

        public const string AD_TYPE_INTER = "interstitialAd";

        public const string AD_TYPE_NATIVE = "nativeAd";
    }

    /// <summary>
    /// Every load, show and hide call takes a placement id, and IsLoad answers for that same id
    /// whether its ad has finished loading.
    /// </summary>
    public interface IAdMgr
    {
        AdPlatformType GetAdPlatformType();
        void DoInit();
        void DoConfig(AdConfig config);

        // reward ad
        void LoadRewardAd(string adPlaceId);

        void ShowRewardAd(string adPlaceId);

        // banner ad
        void LoadBannerAd(string adPlaceId);

        void ShowBannerAd(string adPlaceId);

        void HideBannerAd(string adPlaceId);

        // interstitial ad
        void LoadInterAd(string adPlaceId);

        void ShowInterAd(string adPlaceId);

        // native ad
        void LoadNativeAd(string adPlaceId);

        void ShowNativeAd(string adPlaceId);

        void HideNativeAd(string adPlaceId);

        //是否加载该广告成功
        bool IsLoad(string adPlaceId);
    }
    
    public interface IAdListener
    {
        void OnAdLoadFailed(string adPlaceId);

        void OnAdLoading(string adPlaceId);

        void OnAdLoadSuccess(string adPlaceId);

        void OnAdShowed(string adPlaceId);

        void OnAdShowFailed(string adPlaceId);

        void OnAdClicked(string adPlaceId);

        void OnAdClosed(string adPlaceId);

        void OnAdRewarded(string adPlaceId);

        string GetAdName();
        AdType GetAdType();
        
        //是否被使用
        bool CheckInUse();

        void Dispose();
    } 
}
