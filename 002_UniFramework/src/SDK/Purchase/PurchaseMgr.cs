/*
 * Facade over a single billing backend chosen by reflection when the class is first used; every
 * instance method except DoConfig forwards to it. The static delegates are the shared channel
 * through which backends report setup, product details, purchases, consumes and order queries, so
 * listeners assign them once and hear from whichever backend is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Purchase {
    public class PurchaseMgr : IMainPurchaseMgr {
        
        public static readonly PurchaseMgr INSTANCE = new PurchaseMgr();
        
        /// <summary>
        /// Plain static fields: assigning one replaces the previous listener unless callers combine
        /// with +=.
        /// </summary>
        public static ELPurchaseSetUpDelegate ON_SET_UP;
        public static ELProductDetailDelegate ON_PRODUCT_DETAIL;
        public static ELPurchaseResultDelegate ON_PURCHASE_RESULT;
        public static ELConsumeDelegate ON_CONSUME;
        public static ELOrderDelegate ON_QUERY_ORDER;
        
        private readonly IMainPurchaseMgr MGR;

        /// <summary>
        /// Every candidate found is constructed, but the loop keeps only the last one enumerated;
        /// GetTypes defines no order, so with several candidates the winner is not fixed. With
        /// none, the editor simulator is used.
        /// </summary>
        public PurchaseMgr() {
            var platforms = DoScanPlatforms();
            foreach (var platform in platforms) {
                MGR = platform;
            }
            if (MGR == null) {
                MGR = new EditorPurchaseMgr();
            }
        }
        
        /// <summary>
        /// Matches concrete, non-interface types implementing IMainPurchaseMgr in this assembly,
        /// excluding the facade and the simulator; each needs a public parameterless constructor or
        /// Activator.CreateInstance throws.
        /// </summary>
        private static IEnumerable<IMainPurchaseMgr> DoScanPlatforms() {
            return Assembly.GetExecutingAssembly().GetTypes()    
                .Where(t => typeof(IMainPurchaseMgr).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract && t != typeof(PurchaseMgr) && t != typeof(EditorPurchaseMgr))    
                .Select(Activator.CreateInstance)    
                .Cast<IMainPurchaseMgr>();
        }
        

        public void DoConfig(PurchaseConfig config) {
        }

        public void DoInit(EPurchaseSetUpCallBackBase cb = null) {
            MGR.DoInit(cb);
        }


        public void DoQueryProductList(SkuType type, List<string> skuList, EProductDetailCallBackBase cb = null) {
            // A null or empty sku list returns without calling the backend, so no product-detail
            // callback fires.
            if (CommonUtils.IsNullOrEmpty(skuList)) {
                return;
            }
            MGR.DoQueryProductList(type, skuList, cb);
        }

        public void DoQueryPurchaseList(SkuType type, EPurchaseCallBackBase cb = null) {
            MGR.DoQueryPurchaseList(type, cb);
        }

        public void DoPurchase(SkuType type, string sku, string offerToken = "") {
            MGR.DoPurchase(type, sku, offerToken);
        }

        public void DoPurchase(string sku, string offerToken) {
            MGR.DoPurchase(sku, offerToken);
        }
        
        public void DoPurchaseSubscription(string sku, string offerToken) {
            MGR.DoPurchaseSubscription(sku, offerToken);
        }

        public void DoConsume(SkuType type, string purchaseToken,
            EPurchaseConsumeCallBackBase cb) {
            MGR.DoConsume(type, purchaseToken, cb);
        }

        public void DoConsume(string purchaseToken,
            EPurchaseConsumeCallBackBase cb = null) {
            MGR.DoConsume(purchaseToken, cb);
        }

        public void DoAcknowledge(string purchaseToken, EPurchaseConsumeCallBackBase cb = null) {
            MGR.DoAcknowledge(purchaseToken, cb);
        }

        public void DoResume() {
            MGR.DoResume();
        }

        public bool IsSubscriptionsSupported() {
            return MGR.IsSubscriptionsSupported();
        }

        public void RestorePurchases(System.Action<bool, string> callback) {
            MGR.RestorePurchases(callback);
        }

        public bool IsSubscribedTo(string sku) {
            return MGR.IsSubscribedTo(sku);
        }

        public ESubInfo GetSubscriptionInfo(string sku) {
            return MGR.GetSubscriptionInfo(sku);
        }

        public void DoDispose() {
            MGR.DoDispose();
        }

        /// <summary>
        /// Logs the message serialized to JSON, then raises ON_PURCHASE_RESULT if a listener is
        /// assigned.
        /// </summary>
        public static void OnNativeCallBack(EPurchaseCallBackMsg msg) {
            var json = JsonUtil.ToString(msg);
            ELogger.Log("OnSignCallBack = " + json);
            ON_PURCHASE_RESULT?.Invoke(msg);
        }

    }
}
