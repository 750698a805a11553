/*
 * Serializable subscription status that round-trips through JSON via JsonUtil.
 */
using System;
using UniFramework.Utils;

namespace SDK.Purchase {
    
    [Serializable]
    public class ESubInfo {
        public string transactionID;
        public bool isExpired;
        public bool isAutoRenewing;
        public bool isCancelled;
        public bool isSubscribed;
        public bool isFreeTrial;
        public int remainingTimeMs;
        public string jsonString;
        
        public long purchaseTimeMs;
        
        /// <summary>
        /// Any parse exception is swallowed, so malformed input yields null instead of throwing.
        /// </summary>
        public static ESubInfo Get(string jsonString) {
            ESubInfo subInfo = null;
            try {
                subInfo = JsonUtil.ToObject<ESubInfo>(jsonString);
            }
            catch (Exception) {
                // ignored
            }

            return subInfo;
        }

        /// <summary>
        /// Serializes this object back to JSON, the reverse of Get.
        /// </summary>
        public string GetJson() {
            return JsonUtil.ToString(this);
        }
    }
}
