// Stand-in for the app store's billing service (the device's billing plugin behind IMainPurchaseMgr), written from the project's callers.
// No store is here, so it answers unpaid: billing unavailable, nothing owned, nothing to restore.
// Linked into UniFramework (see UniFramework.csproj) so that PurchaseMgr's scan finds it.
using System;
using System.Collections.Generic;
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Purchase
{
    public class StoreBillingMgr : IMainPurchaseMgr
    {
        private const string UNAVAILABLE = "billing unavailable: no app store on this machine";

        /// <summary>Only a test sets this; then a purchase ends paid.</summary>
        public static bool Paid;

        public void DoConfig(PurchaseConfig config) { }

        public void DoInit(EPurchaseSetUpCallBackBase cb)
        {
            PurchaseMgr.ON_SET_UP?.Invoke((int)PurchaseResponseCode.BILLING_UNAVAILABLE, UNAVAILABLE);
            cb?.OnSetUpResult((int)PurchaseResponseCode.BILLING_UNAVAILABLE, UNAVAILABLE);
        }

        public void DoPurchase(SkuType type, string sku, string offerToken = "")
        {
            var msg = new EPurchaseCallBackMsg { code = (int)PurchaseResponseCode.BILLING_UNAVAILABLE, msg = UNAVAILABLE, type = SkuTypeHelper.GetName(type), purchaseList = new List<string>() };
            if (Paid)
            {
                msg.code = (int)PurchaseResponseCode.OK;
                msg.purchaseList.Add(JsonUtil.ToString(new EPurchase { productId = sku, purchaseToken = "test-token-" + sku, acknowledged = type == SkuType.SUBS, quantity = 1 }));
            }
            // Results come back the way the device sends them: a native message to the receiver.
            NativeReceiver.instance.OnNativeCallBack("EBillingMsg%" + JsonUtil.ToString(msg));
        }

        public void DoPurchase(string sku, string offerToken) => DoPurchase(SkuType.INAPP, sku, offerToken);

        public void DoPurchaseSubscription(string sku, string offerToken = "") => DoPurchase(SkuType.SUBS, sku, offerToken);

        public void DoQueryProductList(SkuType type, List<string> skuList, EProductDetailCallBackBase cb)
        {
            PurchaseMgr.ON_PRODUCT_DETAIL?.Invoke(new EProductDetailCallBackMsg { code = (int)PurchaseResponseCode.BILLING_UNAVAILABLE, msg = UNAVAILABLE, type = SkuTypeHelper.GetName(type), list = new List<EProductDetail>() });
            cb?.OnQueryProductFailed((int)PurchaseResponseCode.BILLING_UNAVAILABLE, UNAVAILABLE);
        }

        public void DoQueryPurchaseList(SkuType type, EPurchaseCallBackBase cb)
        {
            PurchaseMgr.ON_QUERY_ORDER?.Invoke(new EPurchaseCallBackMsg { code = 0, msg = "", type = SkuTypeHelper.GetName(type), purchaseList = new List<string>() });
            cb?.onQueryPurchasesResponse(0, "", SkuTypeHelper.GetName(type), "[]");
        }

        public void DoConsume(SkuType type, string purchaseToken, EPurchaseConsumeCallBackBase cb) => DoConsume(purchaseToken, cb);

        public void DoConsume(string purchaseToken, EPurchaseConsumeCallBackBase cb)
        {
            PurchaseMgr.ON_CONSUME?.Invoke(purchaseToken, (int)PurchaseResponseCode.ITEM_NOT_OWNED, "item not owned");
            cb?.OnConsume(purchaseToken, (int)PurchaseResponseCode.ITEM_NOT_OWNED, "item not owned");
        }

        public void DoAcknowledge(string purchaseToken, EPurchaseConsumeCallBackBase cb) => DoConsume(purchaseToken, cb);

        public void DoResume() { }

        public bool IsSubscriptionsSupported() => false;

        public void RestorePurchases(Action<bool, string> callback)
        {
            ELogger.Log("StoreBilling ===> RestorePurchases: nothing to restore");
            callback?.Invoke(false, UNAVAILABLE);
        }

        public bool IsSubscribedTo(string sku) => false;

        public ESubInfo GetSubscriptionInfo(string sku) => null;

        public void DoDispose() { }
    }
}
