// Stand-in for Unity's Time, Debug, Application, Screen and SystemInfo (UnityEngine core module), written from the project's callers.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>Simulated time: each frame advances by EngineLoop.FrameStep (scaled by timeScale), so runs repeat exactly.</summary>
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime;
        internal static bool s_InFixedStep;
        private static float s_TimeScale = 1f;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : EngineLoop.FrameStep * s_TimeScale;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => EngineLoop.FrameStep;
        /// <summary>
        /// This stub returns the simulated unscaled clock, which advances by EngineLoop.FrameStep
        /// each frame, not wall-clock time as Unity does.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get => s_TimeScale;
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; }
        }

        internal static void ResetClock()
        {
            s_Time = s_Unscaled = s_FixedTime = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            s_Time += EngineLoop.FrameStep * s_TimeScale;
            s_Unscaled += EngineLoop.FrameStep;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Writes to standard output: "[Warning] ", "[Error] ", "[Exception] " prefixes.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString() ?? "null");
        public static void LogException(Exception exception, Object context) => LogException(exception);

        private static string Text(object message) => message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);

        private static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Warning ? "[Warning] " : type == LogType.Error || type == LogType.Assert ? "[Error] "
                : type == LogType.Exception ? "[Exception] " : "";
            Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message, as Unity's log callback.</summary>
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        /// <summary>The "Assets" folder beside the binaries, in forward slashes, as Unity gives it.</summary>
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
        public static string version => "1.0.0";
        public static bool isEditor => false;
        /// <summary>
        /// The platform here is always Android and isEditor is always false, whatever the program
        /// actually runs on, while Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Records the URL (EngineLoop.OpenedUrls) and logs it; nothing is opened.</summary>
        public static void OpenURL(string url)
        {
            EngineLoop.OpenedUrls.Add(url);
            Console.Out.WriteLine("[OpenURL] " + url);
        }

        /// <summary>Marks the quit request (EngineLoop.QuitRequested); the host decides when to stop and sends the quit.</summary>
        public static void Quit(int exitCode = 0) => EngineLoop.QuitRequested = true;

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void RaiseLog(string text, LogType type)
        {
            var handler = logMessageReceived;
            if (handler == null) return;
            // The stack trace argument is always empty here, where Unity passes a trace, and any
            // exception thrown by a handler is discarded without being logged.
            try { handler(text, "", type); } catch (Exception) { }
        }

        internal static void ResetState(string path)
        {
            persistentDataPath = path;
            targetFrameRate = -1;
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    /// <summary>A 750 x 1334 portrait phone screen.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 750;
        public static int height { get; private set; } = 1334;
        public static Rect safeArea { get; private set; } = new Rect(0f, 0f, 750f, 1334f);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            safeArea = new Rect(0f, 0f, width, height);
        }

        internal static void ResetState()
        {
            SetResolution(750, 1334, true);
            orientation = ScreenOrientation.Portrait;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub reports every format as supported, while Unity returns false for formats the
        /// device can't render to.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }
}
