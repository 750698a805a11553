/*
 * Declares the in-app purchase contract: response codes, purchase states, product kinds, callback
 * signatures, and a manager interface. The manager is configured and set up, starts purchases,
 * queries products and existing purchases, consumes or acknowledges purchases by token, and
 * answers subscription questions.
 */
using System.Collections.Generic;

namespace SDK.Purchase
{
    public enum PurchaseResponseCode
    {
        /// <summary>
        /// The store's codes run from -3 to 8, and the game's own codes use -4 to -7, so the two
        /// sets never share a value.
        /// </summary>
        SERVICE_TIMEOUT = -3,
        FEATURE_NOT_SUPPORTED = -2,
        SERVICE_DISCONNECTED = -1,
        OK = 0, //Success
        USER_CANCELED = 1,
        SERVICE_UNAVAILABLE = 2,
        BILLING_UNAVAILABLE = 3,
        ITEM_UNAVAILABLE = 4,
        DEVELOPER_ERROR = 5,
        ERROR = 6,
        ITEM_ALREADY_OWNED = 7,
        ITEM_NOT_OWNED = 8,

        /// <summary>
        /// SUCCESS is an alias of OK (0): both names compare equal, and a switch cannot list both.
        /// </summary>
        SUCCESS = OK,
        // Codes of the game's own order handling, apart from the store's codes.
        ALREADY_PURCHASED = -4,
        ITEM_INFO_EMPTY = -5,
        LOCAL_DATA_ERROR = -6,
        SERVICE_INITIALIZATION_FAILED = -7
    }

    public enum PurchaseState
    {
        UNSPECIFIED_STATE = 0,
        PURCHASED = 1,
        PENDING = 2,
        /// <summary>
        /// The values are not consecutive because 3 is unused, so casting an arbitrary int does not
        /// always give a named state.
        /// </summary>
        DEFERRED = 4
    }

    public enum SkuType
    {
        NONE = 0,
        INAPP = 1,
        SUBS = 2,
        /// <summary>
        /// PRODUCT is an alias of INAPP (1).
        /// </summary>
        PRODUCT = INAPP
    }

    public delegate void ELOrderDelegate(EPurchaseCallBackMsg callBack);

    public delegate void ELProductDetailDelegate(EProductDetailCallBackMsg callBack);

    public delegate void ELPurchaseResultDelegate(EPurchaseCallBackMsg callBack);
    
    public delegate void ELPurchaseSetUpDelegate(int code,string msg);
    
    /// <summary>
    /// The consume result names the purchase token it refers to, together with a code and a
    /// message.
    /// </summary>
    public delegate void ELConsumeDelegate(string purchaseToken, int code, string msg);
    


    /// <summary>
    /// Two overloads give shorter forms: DoPurchase(sku, offerToken) and DoConsume(purchaseToken,
    /// cb) leave out the SkuType. Where offerToken is optional, it defaults to an empty string.
    /// </summary>
    public interface IPurchaseMgr
    {
        public void DoConfig(PurchaseConfig config);
        
        public void DoInit(EPurchaseSetUpCallBackBase cb);

        public void DoPurchase(SkuType type, string sku, string offerToken = "");

        public void DoPurchase(string sku, string offerToken);
        
        public void DoPurchaseSubscription(string sku, string offerToken = "");
        
        public void DoQueryProductList(SkuType type, List<string> skuList, EProductDetailCallBackBase cb);
        
        public void DoQueryPurchaseList(SkuType type, EPurchaseCallBackBase cb);
        
        public void DoConsume(SkuType type, string purchaseToken, EPurchaseConsumeCallBackBase cb);
        
        public void DoConsume(string purchaseToken, EPurchaseConsumeCallBackBase cb);
        
        public void DoAcknowledge(string purchaseToken, EPurchaseConsumeCallBackBase cb);
        
        public void DoResume();
        
        public bool IsSubscriptionsSupported();
        
        public void RestorePurchases(System.Action<bool, string> callback);
        
        public bool IsSubscribedTo(string sku);
        
        public ESubInfo GetSubscriptionInfo(string sku);
        
        public void DoDispose();
    }
}
