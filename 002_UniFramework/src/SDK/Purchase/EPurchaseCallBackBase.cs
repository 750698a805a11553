/*
 * Lets a C# subclass act as the Java order callback through AndroidJavaProxy, receiving purchase
 * query results as JSON.
 */
using UnityEngine;

namespace SDK.Purchase {
    public abstract class EPurchaseCallBackBase : AndroidJavaProxy {
        public const string JAVA_PACKAGE = "com.dalroro.billing.model.OrderCallBack";

        public abstract void onQueryPurchasesResponse(int code, string msg, string type, string jsonStr);

        public EPurchaseCallBackBase() : base(JAVA_PACKAGE) { }

    }
}
