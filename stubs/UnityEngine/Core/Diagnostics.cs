// Stand-in for Unity's UnityEngine.Assertions (Assert) and UnityEngine.Profiling (Profiler), written from the project's callers.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    /// <summary>Failed assertions throw AssertionException (raiseExceptions is on, as in development builds).</summary>
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException("Value was False", message); }
        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || value is Object o && o == null) throw new AssertionException("Value was Null", message);
        }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Samples are only counted for nesting; nothing is recorded.</summary>
    public static class Profiler
    {
        private static int s_Depth;
        public static void BeginSample(string name) => s_Depth++;
        public static void BeginSample(string name, Object targetObject) => s_Depth++;
        public static void EndSample() { if (s_Depth > 0) s_Depth--; }
    }
}
