/*
 * A single front for the ad, native and purchase SDKs. Init subscribes to rewarded-ad, purchase
 * setup and product detail events, then starts the purchase task and order managers. SDK
 * callbacks, including those PurchaseOrderMgr forwards after its own handling, are republished
 * through static Action fields, so game code can subscribe without touching the SDK. Each
 * republish catches and logs subscriber exceptions, so they never reach the SDK caller. The other
 * public methods pass calls straight to PurchaseMgr, converting type strings to SkuType first.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using SDK.Ad;
using BrickGame.Purchase;
using SDK.Common;
using SDK.Purchase;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame
{
    public class SDKManager : SingleMonoInstance<SDKManager>
    {
        /// <summary>
        /// These fields are static, so subscribers outlive any one instance and must unsubscribe
        /// themselves.
        /// </summary>
        public static Action<EAdCallBack> onAdCallback;

        public static Action<int, string> onPurchaseSetUp;
        public static Action<string, int, string> onPurchaseConsume;
        public static Action<EProductDetailCallBackMsg> onPurchaseDetail;
        public static Action<EPurchaseCallBackMsg> onPurchaseResult;
        public static Action<EPurchaseCallBackMsg> onPurchaseOrder;
        public static Action<bool, string> onPurchaseRestore;

        protected override void DoAwake()
        {
        }

        /// <summary>
        /// Calling this again adds every handler a second time.
        /// </summary>
        public void Init()
        {
            AdMgr.AddListener(AdType.Rewarded, OnAdCallBack);
            PurchaseMgr.ON_SET_UP += OnPurchaseSetUp;
            PurchaseMgr.ON_PRODUCT_DETAIL += OnPurchaseDetail;
            NativeMgr.Init();
            InitPurchase();
        }

        private void OnAdCallBack(EAdCallBack callback)
        {
            onAdCallback?.Invoke(callback);
        }

        #region 购买

        public void InitPurchase()
        {
            PurchaseTaskMgr.Instance.DoInit();
            // CheckCanBuy only reflects store results once this runs, because the order table
            // fills only from the events subscribed here.
            PurchaseOrderMgr.Instance.DoInit();
        }

        private void OnPurchaseSetUp(int code, string msg)
        {
            try
            {
                onPurchaseSetUp?.Invoke(code, msg);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public void OnPurchaseConsume(string token, int code, string msg)
        {
            try
            {
                onPurchaseConsume?.Invoke(token, code, msg);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public void OnPurchaseOrder(EPurchaseCallBackMsg callback)
        {
            try
            {
                onPurchaseOrder?.Invoke(callback);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public void OnPurchaseResult(EPurchaseCallBackMsg callback)
        {
            try
            {
                onPurchaseResult?.Invoke(callback);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        private void OnPurchaseDetail(EProductDetailCallBackMsg callback)
        {
            try
            {
                onPurchaseDetail?.Invoke(callback);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// ms is handed unchanged to PurchaseTaskMgr.
        /// </summary>
        public void DoStartQueryOrderListWithInterval(int ms)
        {
            PurchaseTaskMgr.Instance.DoStartQueryOrderListWithInterval(ms);
        }

        #region 主动调用使用Sdk

        public void DoQueryProductList(string type, List<string> skuList)
        {
            PurchaseMgr.INSTANCE.DoQueryProductList(SkuTypeHelper.GetType(type), skuList);
        }

        public void DoQueryPurchaseList(string type)
        {
            PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuTypeHelper.GetType(type));
        }

        /// <summary>
        /// Answers from PurchaseOrderMgr's cached table rather than a fresh store query, so it
        /// reflects the last successful results received.
        /// </summary>
        public bool CheckCanBuy(string type, string sku)
        {
            return PurchaseOrderMgr.Instance.CheckCanBuy(type, sku);
        }

        public void DoConsume(string purchaseToken)
        {
            PurchaseMgr.INSTANCE.DoConsume(purchaseToken);
        }

        public void DoAcknowledge(string purchaseToken)
        {
            PurchaseMgr.INSTANCE.DoAcknowledge(purchaseToken);
        }

        public bool IsSubscribedTo(string sku)
        {
            return PurchaseMgr.INSTANCE.IsSubscribedTo(sku);
        }

        public ESubInfo GetSubscriptionInfo(string sku)
        {
            return PurchaseMgr.INSTANCE.GetSubscriptionInfo(sku);
        }

        public void RestorePurchases()
        {
            // Delegates are immutable, so only the handlers subscribed at call time receive the
            // restore result; later subscriptions are not included.
            PurchaseMgr.INSTANCE.RestorePurchases(onPurchaseRestore);
        }

        #endregion

        #endregion

        private void OnApplicationPause(bool pauseStatus)
        {
        }
    }
}
