/*
 * Lets a C# subclass act as the Java product-query callback through AndroidJavaProxy; subclasses
 * handle success, with a JSON list, and failure.
 */
using UnityEngine;

namespace SDK.Purchase {
    public abstract class EProductDetailCallBackBase : AndroidJavaProxy {
        
        public const string JAVA_PACKAGE = "com.dalroro.billing.model.QueryProductCallBack";

        public abstract void OnQueryProductSuccess(string type, string listJson);

        public abstract void OnQueryProductFailed(int code, string errorMessage);

        public EProductDetailCallBackBase() : base(JAVA_PACKAGE) { }

    }
}
