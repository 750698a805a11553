/*
 * Declares integer event ids, each converted by RuntimeId from a string key, for application
 * pause, application quit and launcher-ready notifications.
 */
using UniFramework;


namespace BrickGame {
    public static class AppEvent {

        public static readonly int s_ApplicationPause = RuntimeId.ToRuntimeId("s_ApplicationPause");
        public static readonly int s_ApplicationQuit = RuntimeId.ToRuntimeId("s_ApplicationQuit");

        public static readonly int s_LauncherReady = RuntimeId.ToRuntimeId("s_LauncherReady");


    }
}
