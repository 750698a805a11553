/*
 * Simulates a store billing backend without native code, answering most requests with canned JSON
 * after a random delay of up to three seconds. Results reach the game through PurchaseMgr's static
 * delegates or, for purchases, through NativeReceiver's text callback, so the same listeners and
 * parsing used on device are exercised. The first product query also reports a successful setup,
 * so callers must subscribe to PurchaseMgr's delegates before issuing requests. Every reply
 * carries code 0; no failure path is simulated.
 */
using System;
using System.Collections.Generic;
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Purchase {
    public class EditorPurchaseMgr : IMainPurchaseMgr {
        /// <summary>
        /// Static, so the setup report fires once per app domain, not once per instance.
        /// </summary>
        public static bool HadInit;
        
        public void DoConfig(PurchaseConfig config) {
        }

        /// <summary>
        /// Setup is reported lazily by the first DoQueryProductList call instead of here.
        /// </summary>
        public void DoInit(EPurchaseSetUpCallBackBase cb) {
        }
        
        

        public void DoQueryProductList(SkuType type, List<string> skuList, EProductDetailCallBackBase cb) {
            // ON_SET_UP is invoked without a null check, so a handler must be assigned before the
            // first query.
            if (!HadInit) {
                HadInit = true;
                PurchaseMgr.ON_SET_UP.Invoke(0, "");
            }

            // Canned replies keyed by sku; each value is a JSON array of strings, and each string
            // is itself a product JSON object, matching the double-encoded shape the loop below
            // parses. The pack entry yields two products. Prices sit in nested objects
            // (subscription pricing phases or one-time offer details) rather than in the top-level
            // fields EProductDetail declares.
            var productDict = new Dictionary<string, string>() {
                { "test_vip",
                    "[\"{\\\"description\\\":\\\"\\\",\\\"name\\\":\\\"Monthly VIP test\\\",\\\"productId\\\":\\\"test_vip\\\",\\\"productType\\\":\\\"subs\\\",\\\"subscriptionOfferDetails\\\":[{\\\"basePlanId\\\":\\\"monthlyviptest\\\",\\\"offerTags\\\":[],\\\"offerToken\\\":\\\"AUj/Yhh8306Th1LHAn5q2H4Gca2kZB7V4d7kFdgpypgXCZrptXaWGxq7qS7pFv1hklk9mrJ66Hr0aWnh/8YJ+GWKG2gpAHkjRmO2ALHKfGeNBnCw5y9awTB3hNApyzM\\\\u003d\\\",\\\"pricingPhases\\\":[{\\\"billingCycleCount\\\":0,\\\"billingPeriod\\\":\\\"P1M\\\",\\\"priceText\\\":\\\"HK$15.00\\\",\\\"priceAmountMicros\\\":15000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\",\\\"recurrenceMode\\\":1}]}],\\\"title\\\":\\\"Monthly VIP test (com.bricks.breaker.vs.ball (unreviewed))\\\"}\"]"
                },
                { "brickball.app.coin.test",
                    "[\"{\\\"description\\\":\\\"Coin test\\\",\\\"name\\\":\\\"Coin test\\\",\\\"oneTimePurchaseOfferDetailsList\\\":{\\\"priceText\\\":\\\"HK$16.00\\\",\\\"priceAmountMicros\\\":16000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\"},\\\"productId\\\":\\\"brickball.app.coin.test\\\",\\\"productType\\\":\\\"inapp\\\",\\\"title\\\":\\\"Coin test (com.bricks.breaker.vs.ball (unreviewed))\\\"}\"]"
                },
                { "brickball.app.pack.test",
                    "[\"{\\\"description\\\":\\\"Coin test\\\",\\\"name\\\":\\\"Coin test\\\",\\\"oneTimePurchaseOfferDetailsList\\\":{\\\"priceText\\\":\\\"HK$16.00\\\",\\\"priceAmountMicros\\\":16000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\"},\\\"productId\\\":\\\"brickball.app.coin.test\\\",\\\"productType\\\":\\\"inapp\\\",\\\"title\\\":\\\"Coin test (com.bricks.breaker.vs.ball (unreviewed))\\\"}\",\"{\\\"description\\\":\\\"Special Offer test\\\",\\\"name\\\":\\\"Special Offer test\\\",\\\"oneTimePurchaseOfferDetailsList\\\":{\\\"priceText\\\":\\\"HK$16.00\\\",\\\"priceAmountMicros\\\":16000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\"},\\\"productId\\\":\\\"brickball.app.pack.test\\\",\\\"productType\\\":\\\"inapp\\\",\\\"title\\\":\\\"Special Offer test (com.bricks.breaker.vs.ball (unreviewed))\\\"}\"]"
                },
            };
            
            // The type name is echoed back so listeners can tell subscription replies from
            // one-time ones.
            var callMsg = new EProductDetailCallBackMsg {
                code = 0,
                msg = "",
                type = SkuTypeHelper.GetName(type),
                list = new List<EProductDetail>()
            };

            // Each requested sku adds its products in request order, so one reply may hold more
            // products than skus asked for, and duplicate skus add duplicates. An empty list still
            // delivers a reply with no products.
            for (int i = 0; i < skuList.Count; i++) {
                string sku = skuList[i];
                if (productDict.ContainsKey(sku)) {
                    var jsonDetail = productDict[sku];
                    // The first decode gives the list of strings; the inner loop then decodes each
                    // string into a product.
                    List<string> itemList = JsonUtil.ToObject<List<string>>(jsonDetail);
                    if (CommonUtils.IsNullOrEmpty(itemList)) {
                        continue;
                    }

                    for (int i1 = 0; i1 < itemList.Count; i1++) {
                        EProductDetail detail = JsonUtil.ToObject<EProductDetail>(itemList[i1]);
                        callMsg.list.Add(detail);
                    }
                }
                else {
                    // Unknown skus get a synthesized one-time reply of two products: the first
                    // carries the requested sku, the second a fixed pack sku. For example,
                    // requesting a single sku "x" as INAPP adds two products, x and the pack.
                    var json = $"[\"{{\\\"description\\\":\\\"Coin test\\\",\\\"name\\\":\\\"Coin test\\\",\\\"oneTimePurchaseOfferDetailsList\\\":{{\\\"priceText\\\":\\\"HK$16.00\\\",\\\"priceAmountMicros\\\":16000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\"}},\\\"productId\\\":\\\"{sku}\\\",\\\"productType\\\":\\\"inapp\\\",\\\"title\\\":\\\"Coin test (com.bricks.breaker.vs.ball (unreviewed))\\\"}}\",\"{{\\\"description\\\":\\\"Special Offer test\\\",\\\"name\\\":\\\"Special Offer test\\\",\\\"oneTimePurchaseOfferDetailsList\\\":{{\\\"priceText\\\":\\\"HK$16.00\\\",\\\"priceAmountMicros\\\":16000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\"}},\\\"productId\\\":\\\"brickball.app.pack.test\\\",\\\"productType\\\":\\\"inapp\\\",\\\"title\\\":\\\"Special Offer test (com.bricks.breaker.vs.ball (unreviewed))\\\"}}\"]";

                    // For subscriptions the reply is replaced with a single monthly subscription
                    // carrying the requested sku and a top-level priceText.
                    if (type == SkuType.SUBS) {
                        json = $"[\"{{\\\"description\\\":\\\"\\\",\\\"name\\\":\\\"Monthly VIP test\\\",\\\"priceText\\\":\\\"HK$16.00\\\",\\\"productId\\\":\\\"{sku}\\\",\\\"productType\\\":\\\"subs\\\",\\\"subscriptionOfferDetails\\\":[{{\\\"basePlanId\\\":\\\"monthlyviptest\\\",\\\"offerTags\\\":[],\\\"offerToken\\\":\\\"AUj/Yhh8306Th1LHAn5q2H4Gca2kZB7V4d7kFdgpypgXCZrptXaWGxq7qS7pFv1hklk9mrJ66Hr0aWnh/8YJ+GWKG2gpAHkjRmO2ALHKfGeNBnCw5y9awTB3hNApyzM\\\\u003d\\\",\\\"pricingPhases\\\":[{{\\\"billingCycleCount\\\":0,\\\"billingPeriod\\\":\\\"P1M\\\",\\\"priceText\\\":\\\"HK$15.00\\\",\\\"priceAmountMicros\\\":15000000,\\\"priceCurrencyCode\\\":\\\"HKD\\\",\\\"recurrenceMode\\\":1}}]}}],\\\"title\\\":\\\"Monthly VIP test (com.bricks.breaker.vs.ball (unreviewed))\\\"}}\"]";
                    }
                    
                    List<string> itemList = JsonUtil.ToObject<List<string>>(json);
                    if (CommonUtils.IsNullOrEmpty(itemList)) {
                        continue;
                    }

                    for (int i1 = 0; i1 < itemList.Count; i1++) {
                        EProductDetail detail = JsonUtil.ToObject<EProductDetail>(itemList[i1]);
                        callMsg.list.Add(detail);
                    }
                }
            }

            
            // Delivered after a random delay of up to three seconds through the static
            // product-detail delegate.
            DoCallBack(() => {
                
                PurchaseMgr.ON_PRODUCT_DETAIL?.Invoke(callMsg);
            });

        }

        /// <summary>
        /// Answers synchronously, without DoCallBack: one-time queries report no purchases,
        /// subscription queries report one acknowledged, auto-renewing test_vip purchase in state
        /// 0, and any other SkuType value fires nothing.
        /// </summary>
        public void DoQueryPurchaseList(SkuType type, EPurchaseCallBackBase cb) {
            switch (type) {
                case SkuType.INAPP:
                    PurchaseMgr.ON_QUERY_ORDER?.Invoke(new EPurchaseCallBackMsg {
                        code = 0,
                        msg = "",
                        type = SkuTypeHelper.GetName(type),
                        purchaseList = new List<string>()
                    });
                    break; 
                case SkuType.SUBS:
                    var jsonList = "[\"{\\\"orderId\\\":\\\"GPA.3367-9941-9290-48415\\\",\\\"packageName\\\":\\\"com.bricks.breaker.vs.ball\\\",\\\"productId\\\":\\\"test_vip\\\",\\\"purchaseTime\\\":1693214060920,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"PURCHASE_TOKEN_PLACEHOLDER_1\\\",\\\"quantity\\\":1,\\\"autoRenewing\\\":true,\\\"acknowledged\\\":true}\"]";
                    PurchaseMgr.ON_QUERY_ORDER?.Invoke(new EPurchaseCallBackMsg {
                        code = 0,
                        msg = "",
                        type = SkuTypeHelper.GetName(type),
                        purchaseList = JsonUtil.ToObject<List<string>>(jsonList)
                    });
                    break;
            }
        }

        /// <summary>
        /// The message uses the "EBillingMsg%...%" envelope and goes through NativeReceiver, so
        /// the same parsing path as a native billing callback is exercised.
        /// </summary>
        public void DoPurchase(SkuType type, string sku, string offerToken) {
            // One-time purchases report an unacknowledged order for the requested sku; the else
            // branch treats every other type as a subscription.
            if (type == SkuType.INAPP) {
                var summary = $"EBillingMsg%{{\"code\":0,\"msg\":\"\",\"purchaseList\":[\"{{\\\"orderId\\\":\\\"GPA.3325-0165-1745-36225\\\",\\\"packageName\\\":\\\"com.bricks.breaker.vs.ball\\\",\\\"productId\\\":\\\"{sku}\\\",\\\"purchaseTime\\\":1692957398120,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"PURCHASE_TOKEN_PLACEHOLDER_2\\\",\\\"quantity\\\":1,\\\"acknowledged\\\":false}}\"],\"type\":\"inapp\"}}%";

                DoCallBack(() => {
                    NativeReceiver.instance.OnNativeCallBack(summary);
                }); 
            }
            else {
                
                DoCallBack(() => {
                    string json =
                        $"EBillingMsg%{{\"code\":0,\"msg\":\"\",\"purchaseList\":[\"{{\\\"orderId\\\":\\\"GPA.3399-7065-3297-73197\\\",\\\"packageName\\\":\\\"com.bricks.breaker.vs.ball\\\",\\\"productId\\\":\\\"{sku}\\\",\\\"purchaseTime\\\":1693240977878,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"PURCHASE_TOKEN_PLACEHOLDER_3\\\",\\\"quantity\\\":1,\\\"autoRenewing\\\":true,\\\"acknowledged\\\":false}}\"],\"type\":\"subs\"}}%";
                    
                    NativeReceiver.instance.OnNativeCallBack(json);

                });
            }
           
        }
        
        /// <summary>
        /// Runs cb after a random delay or, when isRandom is zero or negative, at once on the
        /// calling thread. isRandom is the maximum delay in seconds: the default 3 picks a float
        /// between 0 and 3000 milliseconds for GameTaskUtil.
        /// </summary>
        public void DoCallBack(Action cb, float isRandom = 3) {
            if (isRandom > 0) {
                var time = UnityEngine.Random.Range(0, isRandom * 1000);
                GameTaskUtil.AddTask(() => {
                    cb?.Invoke();
                }, time, 1, PeTimeEnum.MILLISECOND);
            }
            else {
                cb?.Invoke();
            }
            
        }

        /// <summary>
        /// Same simulated one-time order as DoPurchase with SkuType.INAPP, reported through
        /// NativeReceiver after the delay.
        /// </summary>
        public void DoPurchase(string sku, string offerToken) {
            var summary =
                $"EBillingMsg%{{\"code\":0,\"msg\":\"\",\"purchaseList\":[\"{{\\\"orderId\\\":\\\"GPA.3325-0165-1745-36225\\\",\\\"packageName\\\":\\\"com.bricks.breaker.vs.ball\\\",\\\"productId\\\":\\\"{sku}\\\",\\\"purchaseTime\\\":1692957398120,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"PURCHASE_TOKEN_PLACEHOLDER_2\\\",\\\"quantity\\\":1,\\\"acknowledged\\\":false}}\"],\"type\":\"inapp\"}}%";
            DoCallBack(() => {
                NativeReceiver.instance.OnNativeCallBack(summary);
            });
            
            
        }

        /// <summary>
        /// Reports an unacknowledged subscription whose productId is always test_vip, whatever sku
        /// is passed.
        /// </summary>
        public void DoPurchaseSubscription(string sku, string offerToken) {
            
            
            DoCallBack(() => {
                string json = "EBillingMsg%{\"code\":0,\"msg\":\"\",\"purchaseList\":[\"{\\\"orderId\\\":\\\"GPA.3399-7065-3297-73197\\\",\\\"packageName\\\":\\\"com.bricks.breaker.vs.ball\\\",\\\"productId\\\":\\\"test_vip\\\",\\\"purchaseTime\\\":1693240977878,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"PURCHASE_TOKEN_PLACEHOLDER_3\\\",\\\"quantity\\\":1,\\\"autoRenewing\\\":true,\\\"acknowledged\\\":false}\"],\"type\":\"subs\"}%";
            
                
                NativeReceiver.instance.OnNativeCallBack(json);
            });
        }

        /// <summary>
        /// Every consume succeeds with code 0 and an empty message, delivered after the delay.
        /// </summary>
        public void DoConsume(SkuType type, string purchaseToken, EPurchaseConsumeCallBackBase cb) {
            DoCallBack(() => {
                 PurchaseMgr.ON_CONSUME?.Invoke(purchaseToken, 0, "");
    
            });
        }

        public void DoConsume(string purchaseToken, EPurchaseConsumeCallBackBase cb) {
            DoCallBack(() => {
                PurchaseMgr.ON_CONSUME?.Invoke(purchaseToken, 0, "");
    
            });
        }
        
        /// <summary>
        /// Acknowledgement is reported through ON_CONSUME too, so listeners there receive
        /// acknowledge results.
        /// </summary>
        public void DoAcknowledge(string purchaseToken, EPurchaseConsumeCallBackBase cb) {
            DoCallBack(() => {
                PurchaseMgr.ON_CONSUME?.Invoke(purchaseToken, 0, "");
    
            });
        }

        public void DoResume() {
            
        }

        public bool IsSubscriptionsSupported() {
            return true;
        }

        /// <summary>
        /// Reports a successful restore after the delay; callback must be non-null, since Invoke is
        /// called on it directly.
        /// </summary>
        public void RestorePurchases(Action<bool, string> callback) {
            DoCallBack(() => {
                callback.Invoke(true, "");
            });
           
        }

        /// <summary>
        /// Reports every sku as subscribed.
        /// </summary>
        public bool IsSubscribedTo(string sku) {
            return true;
        }

        /// <summary>
        /// Builds a fresh active free-trial record on each call: purchase time is now, and 894000
        /// ms (894 s) remain, matching the 894.34 seconds in jsonString.
        /// </summary>
        public ESubInfo GetSubscriptionInfo(string sku) {
            DateTime dateFrom1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime foo = DateTime.Now;
            // Milliseconds since the Unix epoch in UTC: local now is converted to UTC before
            // subtracting the epoch, so the time zone does not shift the result.
            long nowTicks = (long) (foo.ToUniversalTime() - dateFrom1970).TotalMilliseconds;
            
            return new ESubInfo {
                transactionID = "test_vip",
                isCancelled = false,
                isExpired = false,
                isSubscribed = true,
                isAutoRenewing = true,
                isFreeTrial = true,
                remainingTimeMs = 894000,
                purchaseTimeMs = nowTicks,
                jsonString = $"{{\"productId\":{sku},\"is_free_trial\":\"False\",\"is_introductory_price_period\":false,\"remaining_time_in_seconds\":894.34017899999992}}"
            };
        }

        public void DoDispose() {
        }
    }
}
