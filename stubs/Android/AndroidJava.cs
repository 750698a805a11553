// Stand-in for Unity's Android JNI bridge (UnityEngine AndroidJNI module): a device with nothing behind it, written from the project's callers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A Java object handle. Construction never throws and calls answer with default values; a call
    /// whose result is itself a Java object answers with a fresh empty handle, so chained calls go on.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public string ClassName { get; }

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        private static T Answer<T>()
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return (T)(object)(typeof(T) == typeof(AndroidJavaClass) ? new AndroidJavaClass("") : new AndroidJavaObject(""));
            return default;
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Answer<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# implementation of a Java interface; nothing on the Java side ever calls it here.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
    }
}
