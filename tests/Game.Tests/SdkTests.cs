/*
 * Starts the game's SDK layer through the normal launch and checks what each SDK manager reports
 * back to the game. The managers keep callbacks and listeners in static fields, so every test
 * resets first and sets its handlers before the call that raises them. Billing is expected to
 * answer unavailable, login to fail, ads to run a full rewarded sequence, and analytics to print
 * to the console. Raw native messages are also fed straight to the receiver to check how they are
 * parsed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BrickGame;
using BrickGame.Purchase;
using SDK.Ad;
using SDK.Common;
using SDK.Event;
using SDK.Login;
using SDK.NativeTool;
using SDK.Purchase;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>The SDK as the game's launcher starts it, on this machine's stand-ins.</summary>
    public class SdkTests
    {
        [Fact]
        public void GameStartStartsSdkAndBillingSetUpAnswersUnavailable()
        {
            Harness.Reset();
            bool postInit = false;
            // Both hooks are set before StartGame because SDK setup runs during launch; the -100
            // start value shows whether the setup callback ran at all.
            NativeMgr.OnPostInit(() => postInit = true);
            int setUp = -100;
            SDKManager.onPurchaseSetUp = (code, msg) => setUp = code;
            Harness.StartGame();
            Assert.True(postInit);
            Assert.NotNull(GameObject.Find("NativeReceiver"));
            Assert.Equal((int)PurchaseResponseCode.BILLING_UNAVAILABLE, setUp);
            Assert.True(AdMgr.isAdInit);
        }

        [Fact]
        public void RewardedAdReachesTheGamesListenerLoadedShownRewardedClosed()
        {
            Harness.Reset();
            Harness.StartGame();
            var seen = new List<AdEventType>();
            SDKManager.onAdCallback = cb => seen.Add(cb.eventType);
            // Load then show is expected to raise loaded, showed, rewarded and closed in that
            // order, with no frames run between the calls and the check.
            AdMgr.INSTANCE.LoadRewardAd("REWARD_AD_REVIVAL_REPLAY");
            AdMgr.INSTANCE.ShowRewardAd("REWARD_AD_REVIVAL_REPLAY");
            Assert.Equal(new[] { AdEventType.ON_AD_LOADED, AdEventType.ON_AD_SHOWED, AdEventType.ON_AD_REWARDED, AdEventType.ON_AD_CLOSED }, seen);
        }

        [Fact]
        public void PurchaseIsAnsweredUnpaidAndSettingsRestoreRestoresNothing()
        {
            Harness.Reset();
            Harness.StartGame();
            EPurchaseCallBackMsg result = null;
            SDKManager.onPurchaseResult = cb => result = cb;
            PurchaseMgr.INSTANCE.DoPurchase(SkuType.SUBS, "test_vip");
            // Runs frames until the purchase result arrives, giving up after 1 s.
            EngineLoop.RunUntil(() => result != null, 1f);
            Assert.Equal((int)PurchaseResponseCode.BILLING_UNAVAILABLE, result.code);
            // An unpaid answer carries no purchase and leaves the product unsubscribed and still
            // buyable.
            Assert.Null(result.GetSingle());
            Assert.False(PurchaseMgr.INSTANCE.IsSubscribedTo("test_vip"));
            Assert.True(PurchaseOrderMgr.Instance.CheckCanBuy("subs", "test_vip"));

            bool? restored = null;
            SDKManager.onPurchaseRestore = (ok, msg) => restored = ok;
            GameModule.UI.ShowUI<SettingPopView>();
            EngineLoop.RunSeconds(0.5f);
            // The restore button is found anywhere under the UI root, and its callback is expected
            // to report false by the time the click returns.
            foreach (var t in GameModule.UI.Root.GetComponentsInChildren<Transform>())
                if (t.name == "Button_Restore") EventSystem.Click(t.gameObject, Vector2.zero);
            Assert.False(restored);
        }

        [Fact]
        public void PaidAnswerOnlyFromATestIsCachedUntilAnOrderQueryReplacesIt()
        {
            Harness.Reset();
            Harness.StartGame();
            // Paid is static, so finally turns it off again for later tests.
            StoreBillingMgr.Paid = true;
            try
            {
                PurchaseMgr.INSTANCE.DoPurchaseSubscription("test_vip", "");
                // Two frames let the paid answer be cached as an order, which blocks buying the
                // same subscription again.
                EngineLoop.RunFrames(2);
                Assert.False(PurchaseOrderMgr.Instance.CheckCanBuy("subs", "test_vip"));
                // The store's order list (empty) replaces the cached orders of that type.
                PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.SUBS);
                Assert.True(PurchaseOrderMgr.Instance.CheckCanBuy("subs", "test_vip"));
            }
            finally { StoreBillingMgr.Paid = false; }
        }

        [Fact]
        public void LoginIsAnsweredWithFailureAndStaysSignedOut()
        {
            Harness.Reset();
            Harness.StartGame();
            SignCallBackMsg result = null;
            // ON_LOGIN_RESULT is a static event; Reset clears delegate fields, so handlers from
            // earlier tests don't pile up.
            LoginMgr.ON_LOGIN_RESULT += cb => result = cb;
            LoginMgr.INSTANCE.DoLogin(ELoginTypeEnum.GOOGLE);
            EngineLoop.RunUntil(() => result != null, 1f);
            Assert.False(result.state);
            Assert.Equal(ELoginTypeEnum.GOOGLE, result.type);
            // After logout the user is not logged in and has no user id.
            LoginMgr.INSTANCE.DoLogout(ELoginTypeEnum.GOOGLE);
            Assert.False(LoginMgr.INSTANCE.IsLogin(ELoginTypeEnum.GOOGLE));
            Assert.Null(LoginMgr.INSTANCE.GetUserId(ELoginTypeEnum.GOOGLE));
        }

        [Fact]
        public void AnalyticsEventsAndViewReportersReachTheBackend()
        {
            Harness.Reset();
            var log = new StringWriter();
            var console = System.Console.Out;
            // Analytics output is caught by redirecting the console, and finally restores it so
            // later output is not lost.
            System.Console.SetOut(log);
            try
            {
                EventMgr.INSTANCE.LogEvent("el_test", new Dictionary<string, object> { { "lv", 3 } });
                // Adding the window reporter is expected to log uiShow, the click to log ui_button
                // with uiName as scene_name, and deactivating the object to log uiClose.
                var view = new GameObject("HomeView");
                view.AddComponent<UIWindowEventReporter>();
                var button = new GameObject("Button_Shop");
                button.transform.SetParent(view.transform);
                button.AddComponent<UIButtonEventReporter>().uiName = "HomeView";
                EventSystem.Click(button, Vector2.zero);
                view.SetActive(false);
            }
            finally { System.Console.SetOut(console); }
            string text = log.ToString();
            Assert.Contains("Analytics ===> el_test {\"lv\":3}", text);
            Assert.Contains("Analytics ===> uiShow {\"window_name\":\"HomeView\"}", text);
            Assert.Contains("Analytics ===> ui_button {\"scene_name\":\"HomeView\",\"button_name\":\"Button_Shop\"}", text);
            // Only a prefix is matched here, so the uiClose payload may carry more fields after
            // the window name.
            Assert.Contains("Analytics ===> uiClose {\"window_name\":\"HomeView\"", text);
        }

        [Fact]
        public void NativeMessagesAreParsedIntoAdLoginAndBillingCallbacks()
        {
            Harness.Reset();
            var ads = new List<EAdCallBack>();
            SignCallBackMsg login = null;
            EPurchaseCallBackMsg bill = null;
            AdMgr.AddListener(AdType.REWARD, ads.Add);
            LoginMgr.ON_LOGIN_RESULT += cb => login = cb;
            PurchaseMgr.ON_PURCHASE_RESULT += cb => bill = cb;
            var receiver = NativeReceiver.instance;
            // Native messages are '%'-separated with a tag first; ad messages carry an event name,
            // a unit id, a type and a payload, which is JSON for the load failure and the revenue
            // events.
            receiver.OnNativeCallBack("EAdMsg%OnAdRewarded%unit_7%rewardAd%extra");
            receiver.OnNativeCallBack("EAdMsg%OnAdLoadFailed%unit_7%rewardAd%{\"code\":3,\"msg\":\"no fill\"}");
            receiver.OnNativeCallBack("EAdMsg%onAdRevenuePained%unit_7%rewardAd%{\"revenue\":\"0.012\",\"unitId\":\"unit_7\"}");
            receiver.OnNativeCallBack("ELoginMsg%{\"errorCode\":0,\"state\":true,\"token\":\"tk\",\"type\":2}");
            // Each purchaseList entry is itself a JSON string, so the purchase is expected to be
            // parsed out of it a second time.
            receiver.OnNativeCallBack("EBillingMsg%{\"code\":0,\"msg\":\"\",\"purchaseList\":[\"{\\\"productId\\\":\\\"coin\\\",\\\"purchaseToken\\\":\\\"t1\\\"}\"],\"type\":\"inapp\"}");
            // One frame runs before the checks, in case dispatch waits for the frame loop.
            EngineLoop.Frame();
            Assert.Equal((AdEventType.ON_AD_REWARDED, "unit_7"), (ads[0].eventType, ads[0].adPlaceId));
            Assert.Equal((3, "no fill"), (ads[1].msg.code, ads[1].msg.msg));
            Assert.Equal(("0.012", "unit_7"), (ads[2].revenueMsg.revenue, ads[2].revenueMsg.unitId));
            // The numeric type 2 is expected to map to ELoginTypeEnum.GOOGLE.
            Assert.Equal((true, "tk", ELoginTypeEnum.GOOGLE), (login.state, login.token, login.type));
            Assert.Equal(("inapp", "coin"), (bill.type, bill.GetSingle().productId));
        }

        [Fact]
        public void IosCountryCodeIsTheCultureRegionOrEmpty()
        {
            var culture = CultureInfo.CurrentCulture;
            var tools = new iOSNativeToolMgr();
            try
            {
                // The invariant culture has no region, so the code is empty; en-US gives "US". The
                // culture is restored in finally.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal("", tools.GetCountryCode());
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal("US", tools.GetCountryCode());
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
