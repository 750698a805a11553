using UnityEngine;


namespace SDK.NativeTool {
    /// <summary>
    /// Facade for native tools. The backend is always the Android one, so constructing this type
    /// outside Android fails wherever the JNI calls fail.
    /// </summary>
    public class NativeToolMgr : INativeToolMgr {

        public static readonly NativeToolMgr INSTANCE = new NativeToolMgr();
        
        /// <summary>
        /// Static initialization runs the Android constructor, which makes the JNI lookup, on first
        /// use of this class.
        /// </summary>
        private static readonly INativeToolMgr MGR =
            new AndroidNativeToolMgr();

        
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
