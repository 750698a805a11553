/*
 * Purchase records parsed from JSON strings, and the message that carries them with a lazily
 * built, cached typed list.
 */
using System.Collections.Generic;
using UniFramework.Utils;

namespace SDK.Purchase {

    public class EPurchase {
        public bool acknowledged;
        public string productId;
        public int purchaseState;
        public string purchaseToken;
        public long purchaseTime;
        public string orderId;
        public string packageName;
        public int quantity;

        /// <summary>
        /// Collapses the raw state to two values: 4 gives 2, and any other value, such as 0, gives
        /// 1.
        /// </summary>
        public int GetPurchaseState() {
            if (purchaseState != 4) {
                return 1;
            }
            return 2;
        }
        
    }

    public class EPurchaseCallBackMsg {
        public int code;
        public string msg;
        public List<string> purchaseList;
        public string type;

        private List<EPurchase> purchaseItem;

        /// <summary>
        /// Returns null when purchaseList is null or empty; otherwise parses each string once and
        /// reuses the cached list on later calls while it is non-empty.
        /// </summary>
        public List<EPurchase> GetPurchaseList() {
            if (CommonUtils.IsNullOrEmpty(purchaseList)) {
                return null;
            }
            if (!CommonUtils.IsNullOrEmpty(purchaseItem)) {
                return purchaseItem;
            }
            purchaseItem = new List<EPurchase>();
            foreach (var item in purchaseList) {
                purchaseItem.Add(JsonUtil.ToObject<EPurchase>(item));
            }
            return purchaseItem;
        }

        /// <summary>
        /// First parsed purchase, or null when there are none.
        /// </summary>
        public EPurchase GetSingle() {
            var list = GetPurchaseList();
            if (!CommonUtils.IsNullOrEmpty(list)) {
                return list[0];
            }

            return null;
        }
    }
}
