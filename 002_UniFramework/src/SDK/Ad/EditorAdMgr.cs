/*
 * Simulates an ad platform in the editor. Each request immediately and synchronously reports,
 * through AdMgr.OnAdEvent, the events a platform would send back. It reports AdPlatformType.NONE,
 * the key AdMgr forwards to, so AdMgr's scan makes it the active implementation. Each event name
 * goes out through AdEventTypeHelper.GetEventName and is mapped back to an AdEventType inside
 * AdMgr.
 */
namespace SDK.Ad
{
    /// <summary>
    /// Editor广告
    /// </summary>
    public class EditorAdMgr : IMainAdMgr
    {
        public AdPlatformType GetAdPlatformType()
        {
            return AdPlatformType.NONE;
        }

        /// <summary>
        /// The configuration is ignored.
        /// </summary>
        public void DoConfig(AdConfig config)
        {
        }

        /// <summary>
        /// Reports initialization success at once, so OnAdInit listeners run before DoInit returns.
        /// </summary>
        public void DoInit()
        {
            AdMgr.OnAdInitSuccess();
        }

        public void LoadRewardAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.REWARD,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_LOADED),
                            adPlaceId);
        }

        /// <summary>
        /// The three events fire back to back within this call, so listeners receive the reward
        /// before the close, and both before ShowRewardAd returns.
        /// </summary>
        public void ShowRewardAd(string adPlaceId)
        {
            //模拟显示
            AdMgr.OnAdEvent(AdType.REWARD,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_SHOWED),
                            adPlaceId);

            //模拟看完广告
            AdMgr.OnAdEvent(AdType.REWARD,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_REWARDED),
                            adPlaceId);

            //模拟收到广告关闭回调
            AdMgr.OnAdEvent(AdType.REWARD,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_CLOSED),
                            adPlaceId);
        }

        public void LoadBannerAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.BANNER,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_LOADED),
                            adPlaceId);
        }

        public void ShowBannerAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.BANNER,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_SHOWED),
                            adPlaceId);
        }

        /// <summary>
        /// Hiding a banner is reported as a close event, the same event type that a finished
        /// interstitial produces.
        /// </summary>
        public void HideBannerAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.BANNER,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_CLOSED),
                            adPlaceId);
        }

        public void LoadInterAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.INTER,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_LOADED),
                            adPlaceId);
        }

        public void ShowInterAd(string adPlaceId)
        {
            //模拟显示
            AdMgr.OnAdEvent(AdType.INTER,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_SHOWED),
                            adPlaceId);

            //模拟收到广告关闭回调
            AdMgr.OnAdEvent(AdType.INTER,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_CLOSED),
                            adPlaceId);
        }

        public void LoadNativeAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.NATIVE,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_LOADED),
                            adPlaceId);
        }

        /// <summary>
        /// A native ad is shown and closed in the same call, so listeners get SHOWED then CLOSED at
        /// once. A later HideNativeAd would report a second CLOSED.
        /// </summary>
        public void ShowNativeAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.NATIVE,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_SHOWED),
                            adPlaceId);

            //模拟收到广告关闭回调
            AdMgr.OnAdEvent(AdType.NATIVE,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_CLOSED),
                            adPlaceId);
        }

        public void HideNativeAd(string adPlaceId)
        {
            AdMgr.OnAdEvent(AdType.NATIVE,
                            AdEventTypeHelper.GetEventName(AdEventType.ON_AD_CLOSED), adPlaceId);
        }

        /// <summary>
        /// Claims every placement is loaded, so callers that check IsLoad never wait for a load
        /// event here.
        /// </summary>
        public bool IsLoad(string adPlaceId)
        {
            return true;
        }
    }
}
