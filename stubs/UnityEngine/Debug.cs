// Stand-in for the Unity engine's Debug and Gizmos (UnityEngine): log calls go to EngineLoop.LogSink; drawing helpers do nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// This is settable and false until the host sets it, while Unity's property is read-only.
        /// </summary>
        public static bool isDebugBuild { get; set; }
        static void Emit(LogType t, object message) { EngineLoop.LogSink?.Invoke(t, message == null ? "Null" : message.ToString()); }
        public static void Log(object message) { Emit(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to point at that object from
        /// the console entry.
        /// </summary>
        public static void Log(object message, Object context) { Emit(LogType.Log, message); }
        public static void LogWarning(object message) { Emit(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Emit(LogType.Warning, message); }
        public static void LogError(object message) { Emit(LogType.Error, message); }
        public static void LogError(object message, Object context) { Emit(LogType.Error, message); }
        public static void LogException(Exception exception) { Emit(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Emit(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Emit(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Emit(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
