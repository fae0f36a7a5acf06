// Stand-in for Unity 4's UnityEngine.Debug (the engine is not available here): messages go to
// the console, errors and exceptions to standard error, and to the callback registered with
// Application.RegisterLogCallback. UNITY_LOG=quiet drops plain messages and warnings.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static readonly bool s_Quiet = Environment.GetEnvironmentVariable("UNITY_LOG") == "quiet";

        internal static Application.LogCallback s_Callback;

        /// <summary>
        /// Always false in this stub, where Unity gives true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        static void Write(LogType type, string message, string stackTrace)
        {
            bool error = type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
            if (error) Console.Error.WriteLine(message);
            else if (!s_Quiet) Console.WriteLine(type == LogType.Warning ? "Warning: " + message : message);
            Application.LogCallback callback = s_Callback;
            if (callback != null) callback(message, stackTrace, type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) { Write(LogType.Log, Text(message), string.Empty); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), string.Empty); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Environment.StackTrace); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? string.Empty);
            Console.Error.WriteLine(exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        /// <summary>
        /// Does nothing in this stub, where Unity pauses the editor.
        /// </summary>
        public static void Break()
        {
        }

        /// <summary>
        /// No drawing here; Unity draws it in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }
}
