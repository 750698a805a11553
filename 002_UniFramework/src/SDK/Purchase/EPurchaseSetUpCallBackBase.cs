/*
 * Lets a C# subclass act as the Java billing setup callback through AndroidJavaProxy, receiving a
 * code and message.
 */
using UnityEngine;

namespace SDK.Purchase {
    public abstract class EPurchaseSetUpCallBackBase : AndroidJavaProxy {
        public const string JAVA_PACKAGE = "com.dalroro.billing.model.SetUpCallBack";

        public abstract void OnSetUpResult(int code, string msg);

        public EPurchaseSetUpCallBackBase() : base(JAVA_PACKAGE) { }

    }
}
