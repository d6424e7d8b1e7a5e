// Stand-in for UnityEngine.Debug and StackTraceUtility: messages go to the console and to
// Application.logMessageReceived, with their LogType.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        /// <summary>
        /// This stub ignores the context argument; Unity uses it to link the message to that object
        /// in the editor console.
        /// </summary>
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }


        static void Write(LogType type, object message)
        {
            Write(type, message == null ? "Null" : message.ToString(), Application.HasLogListeners ? StackTraceUtility.ExtractStackTrace() : "");
        }

        static void Write(LogType type, string condition, string stackTrace)
        {
            var line = type == LogType.Log ? condition : type + ": " + condition;
            if (type == LogType.Exception) line += Environment.NewLine + stackTrace;
            Console.WriteLine(line);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new StackTrace(1, false).ToString(); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
