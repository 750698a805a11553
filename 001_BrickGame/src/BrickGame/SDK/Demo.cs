/*
 * A MonoBehaviour test harness for the SDK. Its public methods, which a scene can wire to buttons,
 * trigger event logging, reward, interstitial and banner ads, Facebook, Google and Apple login and
 * logout, and in-app product queries and purchases; the callbacks only write logs. Awake keeps the
 * object across scene loads and runs Init, which initializes the SDKManager singleton, subscribes
 * to the login result and adds the four ad listeners. Purchase callbacks are attached only when
 * DoInitPurchase is called, and OnDestroy detaches all of these.
 */
using UnityEngine;
using System.Collections.Generic;
using SDK.Common;
using SDK.Purchase;

namespace BrickGame.SDK
{
    public class Demo : MonoBehaviour
    {
        ///RewardAd
        public string rewardAdPlaceId = "REWARD_AD_REVIVAL_REPLAY";
        //InterstitialAD
        public string interAdPlaceId = "INTER_AD_START_UP";
        ///BANNER_AD
        public string bannerAdPlaceId = "BANNER_AD_HOME_BOTTOM";
        
        // products (its scene sets these; the project's test product stands in for it)
        public List<string> productList = new List<string>() { "brickball.app.coin.test" };

        
        public void OnEventTestClick()
        {
            // The global:: prefix is needed because inside the BrickGame.SDK namespace a bare SDK
            // would resolve to BrickGame.SDK rather than the root SDK namespace.
            global::SDK.Event.EventMgr.INSTANCE.LogEvent("el_test", new Dictionary<string, object>());
        }

        public void OnRewardAdClick()
        {
            global::SDK.Ad.AdMgr.INSTANCE.ShowRewardAd(rewardAdPlaceId);
        }

        /// <summary>
        /// The listener registered for AdType.ALL. It logs every callback and adds detail only for
        /// FAILED when msg is set and for REVENUE when revenueMsg is set.
        /// </summary>
        private void OnAllAdCallBack(global::SDK.Ad.EAdCallBack cb)
        {
            ELogger.Log(
                $"adType = {cb.adType}, adPlaceId =  {cb.adPlaceId} ,eventType = {cb.eventType}");
            var eventType = cb.eventType;
            switch (eventType)
            {
                case global::SDK.Ad.AdEventType.FAILED:
                {
                    // The null check guards only the detail line; the general line above is
                    // written in every case.
                    if (cb.msg != null)
                        ELogger.Log(
                            $"EAdCallBack.code = {cb.msg.code}, msg = {cb.msg.msg}");
                    break;
                }
                case global::SDK.Ad.AdEventType.REVENUE:
                {
                    if (cb.revenueMsg != null)
                        ELogger.Log(
                            "EAdCallBack.revenueMsg.key = " + cb.revenueMsg.unitId + ", revenue = " +
                            cb.revenueMsg.revenue + ".");
                    break;
                }
            }
        }

        /// <summary>
        /// Logs the same way as OnAllAdCallBack. REWARD_CLOSE is matched but takes no action.
        /// </summary>
        private void OnRewardCallBack(global::SDK.Ad.EAdCallBack cb)
        {
            ELogger.Log(
                $"adType = {cb.adType}, adPlaceId =  {cb.adPlaceId} ,eventType = {cb.eventType}");
            var eventType = cb.eventType;
            switch (eventType)
            {
                case global::SDK.Ad.AdEventType.FAILED:
                {
                    if (cb.msg != null)
                        ELogger.Log(
                            $"EAdCallBack.code = {cb.msg.code}, msg = {cb.msg.msg}");
                    break;
                }
                case global::SDK.Ad.AdEventType.REVENUE:
                {
                    if (cb.revenueMsg != null)
                        ELogger.Log(
                            "EAdCallBack.revenueMsg.key = " + cb.revenueMsg.unitId + ", revenue = " +
                            cb.revenueMsg.revenue + ".");
                    break;
                }
                case global::SDK.Ad.AdEventType.REWARD_CLOSE:
                    break;
            }
        }

        public void OnInterAdClick()
        {
            global::SDK.Ad.AdMgr.INSTANCE.ShowInterAd(interAdPlaceId);
        }

        private void OnInterCallBack(global::SDK.Ad.EAdCallBack cb)
        {
            ELogger.Log(
                $"adType = {cb.adType}, adPlaceId =  {cb.adPlaceId} ,eventType = {cb.eventType}");
        }

        /// <summary>
        /// Toggles the banner: the first click shows it and the next hides it. The flag records the
        /// last request made, not any callback from AdMgr.
        /// </summary>
        public void OnBannerAdClick()
        {
            if (bannerShowing)
            {
                global::SDK.Ad.AdMgr.INSTANCE.HideBannerAd(bannerAdPlaceId);
                bannerShowing = false;
                return;
            }

            bannerShowing = true;
            global::SDK.Ad.AdMgr.INSTANCE.ShowBannerAd(bannerAdPlaceId);
        }

        /// <summary>
        /// Starts false, so the first click shows the banner.
        /// </summary>
        private bool bannerShowing;
        private void OnBannerCallBack(global::SDK.Ad.EAdCallBack cb)
         {
            ELogger.Log(
                $"adType = {cb.adType}, adPlaceId =  {cb.adPlaceId} ,eventType = {cb.eventType}");
         }
         
        public void Awake()
        {
            // Keeps this object, and the listeners it holds, alive across scene loads.
            DontDestroyOnLoad(gameObject);
            Init();
        }

        private void Init()
        {
            // Initializes the SDKManager singleton before the login and ad listeners are attached.
            UniFramework.Utils.SingleMonoInstance<SDKManager>.Instance.Init();
            
            global::SDK.Login.LoginMgr.ON_LOGIN_RESULT += OnLoginCallBack;
            AddEvent();
        }

        /// <summary>
        /// Removes the same four listeners added in AddEvent, the login handler added in Init and
        /// the purchase handlers added in DoInitPurchase.
        /// </summary>
        private void OnDestroy()
        {
            RemoveEvent();
            global::SDK.Login.LoginMgr.ON_LOGIN_RESULT -= OnLoginCallBack;
            PurchaseMgr.ON_PRODUCT_DETAIL -= OnProductDetail;
            PurchaseMgr.ON_PURCHASE_RESULT -= OnPurchaseResult;
        }
        /// <summary>
        /// RemoveEvent removes these same four type and handler pairs, so the two lists have to
        /// match for no listener to stay attached after destroy.
        /// </summary>
        private void AddEvent()
        {
            global::SDK.Ad.AdMgr.AddListener(global::SDK.Ad.AdType.REWARD, OnRewardCallBack);
            global::SDK.Ad.AdMgr.AddListener(global::SDK.Ad.AdType.INTER, OnInterCallBack);
            global::SDK.Ad.AdMgr.AddListener(global::SDK.Ad.AdType.BANNER, OnBannerCallBack);
            global::SDK.Ad.AdMgr.AddListener(global::SDK.Ad.AdType.ALL, OnAllAdCallBack);
        }
        private void RemoveEvent()
        {
            global::SDK.Ad.AdMgr.RemoveListener(global::SDK.Ad.AdType.REWARD, OnRewardCallBack);
            global::SDK.Ad.AdMgr.RemoveListener(global::SDK.Ad.AdType.INTER, OnInterCallBack);
            global::SDK.Ad.AdMgr.RemoveListener(global::SDK.Ad.AdType.BANNER, OnBannerCallBack);
            global::SDK.Ad.AdMgr.RemoveListener(global::SDK.Ad.AdType.ALL, OnAllAdCallBack);
        }

        private void OnLoginCallBack(global::SDK.Login.SignCallBackMsg callback)
        {
            // When state is true the token is logged; otherwise the error code and message are
            // logged.
            if (callback.state)
            {
                ELogger.Log("Tester ===> Yes! you login success,Token is " + callback?.token);
            }
            else
            {
                ELogger.Log($"Tester ===> No! Login Failed With Error Code = {callback.errorCode} & Error Msg = {callback.errorMsg}");
            }
        }
    
        public void OnLoginInitClick()
        {
        }

        /// <summary>
        /// Login and logout buttons come in sets by provider: set 1 uses Facebook, set 2 Google and
        /// set 3 Apple.
        /// </summary>
        public void OnLoginClick()
        {
            global::SDK.Login.LoginMgr.INSTANCE.DoLogin(global::SDK.Login.ELoginTypeEnum.FACEBOOK);
        }
    
        public void OnLogoutClick()
        {
            global::SDK.Login.LoginMgr.INSTANCE.DoLogout(global::SDK.Login.ELoginTypeEnum.FACEBOOK);
        }
        
        public void OnLoginInitClick2()
        {
        }

        public void OnLoginClick2()
        {
            global::SDK.Login.LoginMgr.INSTANCE.DoLogin(global::SDK.Login.ELoginTypeEnum.GOOGLE);
        }

        public void OnLogoutClick2()
        {
            global::SDK.Login.LoginMgr.INSTANCE.DoLogout(global::SDK.Login.ELoginTypeEnum.GOOGLE);
        }
        
        public void OnLoginInitClick3()
        {
        }

        public void OnLoginClick3()
        {
            global::SDK.Login.LoginMgr.INSTANCE.DoLogin(global::SDK.Login.ELoginTypeEnum.APPLE);
        }
    
        public void OnLogoutClick3()
        {
            global::SDK.Login.LoginMgr.INSTANCE.DoLogout(global::SDK.Login.ELoginTypeEnum.APPLE);
        }
        
        /// <summary>
        /// Has to be called for OnProductDetail and OnPurchaseResult to receive anything, because
        /// Init does not attach them.
        /// </summary>
        public void DoInitPurchase()
        {
            PurchaseMgr.ON_PRODUCT_DETAIL += OnProductDetail;
            PurchaseMgr.ON_PURCHASE_RESULT += OnPurchaseResult;
        }

        private void OnPurchaseResult(EPurchaseCallBackMsg callback)
        {
            UnityEngine.Debug.Log("Tester ===> common ,OnPurchaseResult");
            if (callback != null)
            {
                UnityEngine.Debug.Log("Tester ===> common, OnPurchaseResult" + callback.purchaseList);
            }
        }

        private void OnProductDetail(EProductDetailCallBackMsg callback)
        {
            UnityEngine.Debug.Log("Tester ===> common ,OnProductDetail");
            if (callback != null)
            {
                UnityEngine.Debug.Log("Tester ===> common, OnProductDetail" + callback.msg + ", " + callback.list);
            }
        }

        /// <summary>
        /// Queries the ids in productList as in-app products and passes an EBillingListener, whose
        /// methods log the result.
        /// </summary>
        public void DoQueryProduct()
        {
            PurchaseMgr.INSTANCE.DoQueryProductList(SkuType.INAPP, productList, new EBillingListener());
        }

        public void DoPurchase()
        {
            // Buys only the first id in productList; if the list is empty, the List indexer throws
            // ArgumentOutOfRangeException.
            PurchaseMgr.INSTANCE.DoPurchase(SkuType.INAPP, productList[0]);
        }
    }
    
    /// <summary>
    /// Per-query listener passed to DoQueryProductList. Success logs the raw JSON list; failure
    /// logs a fixed line without the code or message.
    /// </summary>
    public class EBillingListener : EProductDetailCallBackBase
    {
        public override void OnQueryProductSuccess(string type, string listJson)
        {
            UnityEngine.Debug.Log("Tester ===> Customer ,OnQueryProductSuccess：" + listJson);
        }

        public override void OnQueryProductFailed(int code, string errorMessage)
        {
            UnityEngine.Debug.Log("Tester ===> Customer ,OnQueryProductFailed：");
        }
    }
}
