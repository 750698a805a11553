/*
 * Android backend for native tools that forwards each query to a Java singleton over JNI, except
 * URL opening, which uses Unity directly. The constructor must run before any other call, since
 * every other method except OpenUrl and FixEnableAudioWhenMuted reads the Java object it stores.
 */
using UnityEngine;

namespace SDK.NativeTool {

    public class AndroidNativeToolMgr : INativeToolMgr {
        
        private const string JAVA_CLASS = "com.dalroro.unitool.NativeToolMgr";
            
        private static AndroidJavaObject JO;
        
        public AndroidNativeToolMgr() {
            // JO is static, so each new instance replaces the object that every existing instance
            // uses.
            JO = new AndroidJavaClass(JAVA_CLASS).GetStatic<AndroidJavaObject>("INSTANCE");
        }

        public void DoInit() {
            Debug.Log("AndroidNativeToolMgr");
            JO.Call("DoInit");
        }

        public bool IsNotchScreen() {
            return JO.Call<bool>("IsNotchScreen");
        }

        public void DoQuitApplication() {
            JO.Call("DoKillApp");
        }
        
        public int GetVersionCode() {
            return JO.Call<int>("GetVersionCode");
        }
        
        public string GetVersionName() {
            return JO.Call<string>("GetVersionName");
        }
        
        public string GetCountryCode() {
            return JO.Call<string>("GetCountryCode");
        }

        public void OpenUrl(string url) {
            Application.OpenURL(url);
        }

        public void FixEnableAudioWhenMuted() {
            
        }
        
        public string GetDevicesId() {
            return JO.Call<string>("GetDevicesId");
        }
    }
    
}
