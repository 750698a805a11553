/*
 * Wraps Unity's Debug logging so that every message, plain or formatted, is dropped unless
 * NativeConfig.LOG_ENABLE is true.
 */
using UnityEngine;

namespace SDK.Common
{
    public static class ELogger
    {
        /// <summary>
        /// Expression-bodied, so the flag is reread on every call and a change takes effect at
        /// once.
        /// </summary>
        private static bool logEnable => NativeConfig.LOG_ENABLE;
        
        public static void Log(string str)
        {
            if (!logEnable) return;
            
            Debug.Log(str);
        }

        public static void LogFormat(string format, params object[] args)
        {
            if (!logEnable) return;
            
            // The flag is checked before Unity formats the string, so disabled logging also skips
            // the formatting work.
            Debug.LogFormat(format, args);
        }

        public static void LogWarning(string str)
        {
            if (!logEnable) return;
            
            Debug.LogWarning(str);
        }
        
        public static void LogWarningFormat(string format, params object[] args)
        {
            if (!logEnable) return;
            
            Debug.LogWarningFormat(format, args);
        }

        public static void LogError(string str)
        {
            if (!logEnable) return;
            
            Debug.LogError(str);
        }
        
        public static void LogErrorFormat(string format, params object[] args)
        {
            if (!logEnable) return;
            
            Debug.LogErrorFormat(format, args);
        }
    }
}
