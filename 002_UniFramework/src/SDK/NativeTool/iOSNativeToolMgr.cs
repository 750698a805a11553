using System;
using System.Globalization;
using UniFramework.Utils.Network;
using UnityEngine;

namespace SDK.NativeTool {
    /// <summary>
    /// iOS tools built on Unity and .NET calls only; no native plugin is used.
    /// </summary>
    public class iOSNativeToolMgr  : INativeToolMgr {
        
        public void DoInit() { }
        

        public bool IsNotchScreen() {
            return false;
        }

        public void DoQuitApplication() {
            Application.Quit();
        }

        /// <summary>
        /// A GUID kept in PlayerPrefs, so the id stays the same until player prefs are cleared or
        /// the app is reinstalled.
        /// </summary>
        public string GetDevicesId() {
            var uuid = PlayerPrefs.GetString("el_uuid", "");
            if (CommonUtils.IsNullOrEmpty(uuid)) {
                uuid = Guid.NewGuid().ToString();
            }
            PlayerPrefs.SetString("el_uuid", uuid);
            return uuid;
        }

        public int GetVersionCode() {
            return 0;
        }

        public string GetVersionName() {
            return Application.version;
        }

        /// <summary>
        /// Takes the region, the last part of the culture name when it has two letters, for example
        /// "en-US" and "zh-Hans-CN" give "US" and "CN". A name without one gives "".
        /// </summary>
        public string GetCountryCode() {
            var parts = CultureInfo.CurrentCulture.Name.Split('-');
            return parts.Length > 1 && parts[parts.Length - 1].Length == 2 ? parts[parts.Length - 1] : "";
        }

        public void OpenUrl(string url) {
            Application.OpenURL(url);
        }

        public void FixEnableAudioWhenMuted() {
            
        }
    }
}
