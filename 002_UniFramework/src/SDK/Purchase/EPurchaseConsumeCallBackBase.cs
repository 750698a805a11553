/*
 * Lets a C# subclass act as the Java consume callback through AndroidJavaProxy, told the token,
 * result code and message.
 */
using UnityEngine;

namespace SDK.Purchase {
    public abstract class EPurchaseConsumeCallBackBase : AndroidJavaProxy {
        
        public const string JAVA_PACKAGE = "com.dalroro.billing.model.ConsumeCallBack";
        
        public abstract void OnConsume(string purchaseToken, int code, string msg);

        public EPurchaseConsumeCallBackBase() : base(JAVA_PACKAGE) { }

    }
}
