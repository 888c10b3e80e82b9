// Stand-in for UnityEngine.Debug: messages go to the console and to EngineHost.Logged.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        /// <summary>
        /// Unity's LogType also has Assert = 1, which this stub leaves out.
        /// </summary>
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static partial class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(type == LogType.Log ? text : type.ToString().ToUpperInvariant() + ": " + text);
            EngineHost.Log(type, text);
        }
    }
}
