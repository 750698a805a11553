/*
 * Drives two repeating purchase queries through GameTaskUtil timers. One loop asks the purchase
 * manager for details of pending product ids; the other polls subscription and in-app orders.
 * DoInit must run first: it subscribes to the purchase manager's product-detail and order
 * callbacks and starts order polling. Product ids wait in the static skuDict, keyed by sku type,
 * until a successful detail callback removes them, and once every list is empty the product timer
 * is deleted. The order callback restarts polling, with the five-minute interval after success and
 * the one-second interval after a failure.
 */
using System.Collections.Generic;
using SDK.Purchase;
using System.Threading.Tasks;
using System.Linq;
using UniFramework.Utils;

namespace BrickGame.Purchase
{
    public class PurchaseTaskMgr : SingleInstance<PurchaseTaskMgr>
    {
        /// <summary>
        /// Milliseconds between product-detail queries, which is one minute.
        /// </summary>
        private const int productQueryInterval = 60000;
        /// <summary>
        /// Zero before the first timer is added and -1 after one is deleted; only a positive id is
        /// treated as a running task.
        /// </summary>
        private static int productQueryTaskId;
        /// <summary>
        /// Set while DoRealQueryProduct is sending queries, so that another run waits instead of
        /// sending at the same time.
        /// </summary>
        private bool inQuery;
        
        private const int OrderQueryInterval = 300000; // 5min
        private const int OrderQueryRetryInterval = 1000; // 1sec
        private static int orderQueryTaskId;
        
        public void DoInit()
        {
            PurchaseMgr.ON_PRODUCT_DETAIL += OnPurchaseDetail;
            PurchaseMgr.ON_QUERY_ORDER += OnPurchaseOrder;
            
            DoStartQueryOrderList();
        }
        
        private void OnPurchaseDetail(EProductDetailCallBackMsg callback)
        {
            if (callback == null)
            {
                return;
            }

            // Only code 0 removes ids. Any other code leaves them queued for the next timed query.
            if (callback.code == 0)
            {
                if (!callback.list.IsNullOrEmpty())
                {
                    for (int i = 0; i < callback.list.Count; i++)
                    {
                        string productId = callback.list[i].productId;
                        foreach (var valuePair in skuDict)
                        {
                            // Removes the id from every sku type: pending INAPP ["a","b"] with a
                            // reply listing "a" leaves ["b"].
                            valuePair.Value.RemoveAll(s => s == productId);
                        }
                    }

                    DoCheckStopQueryProductTask();
                }
            }
        }

        /// <summary>
        /// Returns true, and deletes the product timer, when no list still holds ids; this includes
        /// the case where the dictionary has no entries.
        /// </summary>
        private bool DoCheckStopQueryProductTask()
        {
            bool hasNext = true;
            foreach (var valuePair in skuDict)
            {
                if (!valuePair.Value.IsNullOrEmpty())
                {
                    hasNext = false;
                }
            }

            if (hasNext)
            {
                DoStopQueryProductList();
            }

            return hasNext;
        }
        
        /// <summary>
        /// Static, so pending ids are shared by every caller. Each key maps to the ids still
        /// waiting for a successful detail reply.
        /// </summary>
        private static readonly Dictionary<SkuType, List<string>> skuDict = new Dictionary<SkuType, List<string>>();

        public void DoStartQueryProductDetail(SkuType type, List<string> list)
        {
            if (list.IsNullOrEmpty())
            {
                return;
            }
            
            if (!skuDict.ContainsKey(type))
            {
                skuDict.Add(type, new List<string>(list.Count));
            }

            // Ids are appended as given, duplicates included; the RemoveAll in OnPurchaseDetail
            // clears every copy of an id.
            skuDict[type].AddRange(list);
            
            // Stops any running product timer, queries once immediately, then schedules a
            // repeating task at productQueryInterval.
            DoStopQueryProductList();
            DoRealQueryProduct();
            productQueryTaskId =
                GameTaskUtil.AddTask(DoRealQueryProduct, productQueryInterval, -1, PeTimeEnum.RIGHT_NOW);

        }

        private async void DoRealQueryProduct()
        {
            if(skuDict.IsNullOrEmpty())
            {
                return;
            }
            if (DoCheckStopQueryProductTask())
            {
                return;
            }
            // Checks once per second until the other run clears inQuery.
            while (inQuery)
            {
                await Task.Delay(OrderQueryRetryInterval);
            }

            // Loops over a copy of the dictionary, so the Remove below does not change the
            // collection being enumerated. The copy still holds the same List objects.
            var tempCopyDict = skuDict.ToDictionary(entry => entry.Key, entry => entry.Value);
            inQuery = true;
            foreach (var valuePair in tempCopyDict)
            {
                if (valuePair.Value.IsNullOrEmpty())
                {
                    // An emptied type is removed, and the method restarts on the remaining types
                    // while this loop stops. Because inQuery is still true here, the restarted run
                    // waits at least one second, by which time this run has cleared the flag.
                    skuDict.Remove(valuePair.Key);
                    DoRealQueryProduct();
                    break;
                }

                PurchaseMgr.INSTANCE.DoQueryProductList(valuePair.Key,valuePair.Value.CopyList());
            }
            
            inQuery = false;
        }
        
        public void DoStopQueryProductList()
        {
            if (productQueryTaskId > 0)
            {
                GameTaskUtil.DeleteTask(productQueryTaskId);
                productQueryTaskId = -1;
            }
        }

        /// <summary>
        /// Current order-poll period. It starts at five minutes and drops to one second after a
        /// failed order callback.
        /// </summary>
        private int currentOrderQueryInterval = OrderQueryInterval;
        private void OnPurchaseOrder(EPurchaseCallBackMsg callback)
        {
            // A failure sets 1000 ms and restarts the timer; the next success restores 300000 ms.
            if (callback.code == 0)
            {
                if (currentOrderQueryInterval != OrderQueryInterval)
                {
                    currentOrderQueryInterval = OrderQueryInterval;
                }
                DoStartQueryOrderList();
            }
            else
            {
                currentOrderQueryInterval = OrderQueryRetryInterval;
                DoStartQueryOrderList();
            }
        }
        public void DoStartQueryOrderList()
        {
            // Deletes the old order task before adding the new one, so the old loop is replaced
            // instead of running beside the new one.
            DoStopQueryOrderList();
            orderQueryTaskId = GameTaskUtil.AddTask(DoRealQueryOrder, currentOrderQueryInterval, -1, PeTimeEnum.RIGHT_NOW);
        }

        private void DoRealQueryOrder()
        {
            PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.SUBS);
            PurchaseMgr.INSTANCE.DoQueryPurchaseList(SkuType.INAPP);
        }
        
        public void DoStopQueryOrderList()
        {
            if (orderQueryTaskId > 0)
            {
                GameTaskUtil.DeleteTask(orderQueryTaskId);
                orderQueryTaskId = -1;
            }
        }

        /// <summary>
        /// Sets a custom period, which stays in effect until the next order callback resets it.
        /// </summary>
        public void DoStartQueryOrderListWithInterval(int interval)
        {
            currentOrderQueryInterval = interval;
            DoStartQueryOrderList();
        }
    }
}
