/*
 * Keeps a per-sku-type table of purchases reported by the store SDK and uses it to decide whether
 * a product may be bought again. DoInit hooks three PurchaseMgr events. Each callback is handled
 * here first and then forwarded to SDKManager. A successful order query clears that type's table,
 * a successful purchase or query records each returned purchase, and a consume looks up the
 * token's type so the matching lists can be queried again.
 */
using System;
using System.Collections.Generic;
using SDK.Purchase;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Purchase
{
    public class PurchaseOrderMgr : SingleInstance<PurchaseOrderMgr>
    {
        /// <summary>
        /// The outer key is the sku type string from the callback and the inner key is the product
        /// id. Each product holds only its latest purchase.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, EPurchase>> acknowledgeOrderDict =
            new Dictionary<string, Dictionary<string, EPurchase>>();

        /// <summary>
        /// Calling this more than once subscribes the handlers again, so each event would then be
        /// handled twice.
        /// </summary>
        public void DoInit()
        {
            PurchaseMgr.ON_PURCHASE_RESULT += this.OnPurchaseResult;
            PurchaseMgr.ON_QUERY_ORDER += this.OnPurchaseOrder;
            PurchaseMgr.ON_CONSUME += this.OnConsume;
        }

        private void OnConsume(string purchasetoken, int code, string msg)
        {
            SingleMonoInstance<SDKManager>.Instance.OnPurchaseConsume(purchasetoken, code, msg);

            var skuType = "";
            // Finds which type the consumed token was recorded under. If no entry matches, skuType
            // stays empty and is passed to SkuTypeHelper.GetType as is.
            foreach (var typeDic in this.acknowledgeOrderDict)
            {
                var type = typeDic.Key;
                var orderDicInner = typeDic.Value;
                foreach (var orderInner in orderDicInner)
                {
                    var ePurchase = orderInner.Value;
                    if (ePurchase.purchaseToken.Equals(purchasetoken))
                    {
                        skuType = type;
                        break;
                    }
                }
            }
            
            var consumedType = SkuTypeHelper.GetType(skuType);
            // An in-app consume requeries both subscriptions and products; any other type
            // requeries only its own list.
            if (consumedType == SkuType.INAPP)
            {
                PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.SUBS);
                PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.PRODUCT);
            }
            else
            {
                PurchaseMgr.INSTANCE.DoQueryPurchaseList(consumedType);
            }
        }


        private void OnPurchaseOrder(EPurchaseCallBackMsg callback)
        {
            // Clearing happens before OnHandleResult, so a successful query rebuilds the type's
            // table from scratch and drops purchases that are no longer returned.
            if ((PurchaseResponseCode)callback.code == PurchaseResponseCode.SUCCESS)
            {
                this.DoClearAcknowledgeOrder(callback.type);
            }

            this.OnHandleResult(callback);
            SingleMonoInstance<SDKManager>.Instance.OnPurchaseOrder(callback);
        }

        private void OnPurchaseResult(EPurchaseCallBackMsg callback)
        {
            this.OnHandleResult(callback);
            SingleMonoInstance<SDKManager>.Instance.OnPurchaseResult(callback);
        }

        private void OnHandleResult(EPurchaseCallBackMsg callback)
        {
            var code = (PurchaseResponseCode)callback.code;
            // Only SUCCESS with a non-empty list changes state. The listed error codes are just
            // logged, and every other code, including unknown ones, is ignored.
            switch (code)
            {
                case PurchaseResponseCode.ALREADY_PURCHASED:
                case PurchaseResponseCode.ITEM_UNAVAILABLE:
                case PurchaseResponseCode.ITEM_INFO_EMPTY:
                    break;
                case PurchaseResponseCode.SUCCESS:
                {
                    var purchaseList = callback.GetPurchaseList();
                    if (!CommonUtils.IsNullOrEmpty(purchaseList))
                    {
                        this.OnPurchaseSuccess(callback.type, purchaseList);
                    }

                    break;
                }
                case PurchaseResponseCode.ITEM_NOT_OWNED:
                    break;
                case PurchaseResponseCode.LOCAL_DATA_ERROR:
                case PurchaseResponseCode.SERVICE_UNAVAILABLE:
                case PurchaseResponseCode.BILLING_UNAVAILABLE:
                case PurchaseResponseCode.USER_CANCELED:
                case PurchaseResponseCode.ITEM_ALREADY_OWNED:
                case PurchaseResponseCode.DEVELOPER_ERROR:
                case PurchaseResponseCode.SERVICE_TIMEOUT:
                case PurchaseResponseCode.SERVICE_DISCONNECTED:
                case PurchaseResponseCode.FEATURE_NOT_SUPPORTED:
                case PurchaseResponseCode.SERVICE_INITIALIZATION_FAILED:
                    this.OnError(callback.msg);
                    break;
                default:
                    return;
            }
        }

        private void OnPurchaseSuccess(string type, List<EPurchase> purchaseList)
        {
            foreach (var purchase in purchaseList)
            {
                this.DoRefreshAcknowledgeOrderList(type, purchase);
            }
        }

        public void DoRefreshAcknowledgeOrderList(string type, EPurchase purchase)
        {
            if (purchase == null)
            {
                return;
            }

            // A purchase without a type is not stored. Instead, both the subscription and product
            // lists are queried again.
            if (type == null)
            {
                PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.SUBS);
                PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.PRODUCT);
                return;
            }

            string productId = purchase.productId;
            if (!this.acknowledgeOrderDict.ContainsKey(type))
            {
                this.acknowledgeOrderDict.Add(type, new Dictionary<string, EPurchase>());
            }

            // A repeated product id overwrites the earlier purchase, so the table keeps one
            // purchase per product.
            if (this.acknowledgeOrderDict[type].ContainsKey(productId))
            {
                this.acknowledgeOrderDict[type][productId] = purchase;
            }
            else
            {
                this.acknowledgeOrderDict[type].Add(productId, purchase);
            }
        }

        public void DoClearAcknowledgeOrder(string type)
        {
            // An unknown type is left absent rather than added empty; CheckCanBuy treats both
            // cases the same way.
            if (this.acknowledgeOrderDict.ContainsKey(type))
            {
                this.acknowledgeOrderDict[type] = new Dictionary<string, EPurchase>();
            }
        }

        /// <summary>
        /// Returns false only when the type holds an acknowledged purchase for sku. Unknown types,
        /// unknown skus and unacknowledged purchases all return true.
        /// </summary>
        public bool CheckCanBuy(string type, string sku)
        {
            if (!acknowledgeOrderDict.ContainsKey(type))
            {
                return true;
            }

            return !acknowledgeOrderDict[type].ContainsKey(sku) || !acknowledgeOrderDict[type][sku].acknowledged;
        }

        private void OnError(string callbackMsg)
        {
            Debug.LogWarning(callbackMsg);
        }
    }
}
