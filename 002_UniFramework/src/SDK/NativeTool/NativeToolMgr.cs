using UnityEngine;


namespace SDK.NativeTool {
    /// <summary>
    /// Facade for native tools. The backend is the Android one on Android and the iOS one, which
    /// makes no native calls, elsewhere.
    /// </summary>
    public class NativeToolMgr : INativeToolMgr {

        public static readonly NativeToolMgr INSTANCE = new NativeToolMgr();
        
        /// <summary>
        /// Static initialization picks the backend on first use of this class; on Android its
        /// constructor makes the JNI lookup.
        /// </summary>
        private static readonly INativeToolMgr MGR =
            Application.platform == RuntimePlatform.Android ? new AndroidNativeToolMgr() : new iOSNativeToolMgr();

        
        public void DoInit() {
            MGR.DoInit();
        }

        public bool IsNotchScreen() {
            return MGR.IsNotchScreen();
        }

        public void DoQuitApplication() {
            MGR.DoQuitApplication();
        }
        
        public string GetDevicesId() {
            return MGR.GetDevicesId();
        }

        public int GetVersionCode() {
            return MGR.GetVersionCode();
        }

        public string GetVersionName() {
            return MGR.GetVersionName();
        }

        public string GetCountryCode() {
            return MGR.GetCountryCode();
        }

        public void OpenUrl(string url) {
            MGR.OpenUrl(url);
        }

        public void FixEnableAudioWhenMuted() {
            MGR.FixEnableAudioWhenMuted();
        }
    }
}
