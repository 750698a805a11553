/*
 * Declares native device services: notch check, app exit, device id, version, country code, URL
 * opening and a muted-audio fix.
 */
namespace SDK.NativeTool
{
    public interface INativeToolMgr
    {
        public void DoInit();

        public bool IsNotchScreen();

        public void DoQuitApplication();

        public string GetDevicesId();

        public int GetVersionCode();

        public string GetVersionName();

        public string GetCountryCode();

        public void OpenUrl(string url);

        public void FixEnableAudioWhenMuted();
    }
}
