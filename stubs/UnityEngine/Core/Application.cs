// Stand-in for UnityEngine.Application and its enums: the game runs as in the editor's play mode on Linux
// (platform LinuxEditor, isEditor and isPlaying true); paths are folders of this machine; Quit sends
// OnApplicationQuit and saves PlayerPrefs.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }

    public enum SystemLanguage { English = 10 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum StackTraceLogType { None = 0, ScriptOnly = 1 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static readonly string defaultDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "Welrinor", "Game");

        static string dataFolder = defaultDataPath;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
        }

        // The output folder stands for the project's Assets folder; StreamingAssets lies beside Resources.
        // Stand-in API: the setter points the editor tools at another Assets folder (reset by EngineLoop.Reset).
        static string assetsFolder;
        public static string dataPath { get { return assetsFolder ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); } set { assetsFolder = value; } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
        public static bool isEditor { get { return true; } }
        // Stand-in API: false runs the [ExecuteInEditMode] tools as in the editor's edit mode (reset by EngineLoop.Reset).
        public static bool isPlaying { get; set; } = true;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        static readonly StackTraceLogType[] stackTraceTypes = { StackTraceLogType.ScriptOnly, StackTraceLogType.ScriptOnly, StackTraceLogType.ScriptOnly, StackTraceLogType.ScriptOnly, StackTraceLogType.ScriptOnly };

        // None leaves the stack trace out of the messages of that type.
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { stackTraceTypes[(int)logType] = stackTraceType; }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { EngineLoop.Quit(); }

        internal static bool HasLogListeners { get { return logMessageReceived != null; } }

        [ThreadStatic] static bool inLogHandler;

        // A message logged by a handler does not reach the handlers again.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (inLogHandler) return;
            if (stackTraceTypes[(int)type] == StackTraceLogType.None) stackTrace = "";
            inLogHandler = true;
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            finally { inLogHandler = false; }
        }

        internal static void Reset(string persistentPath)
        {
            dataFolder = persistentPath;
            assetsFolder = null;
            isPlaying = true;
            targetFrameRate = -1;
            for (int i = 0; i < stackTraceTypes.Length; i++) stackTraceTypes[i] = StackTraceLogType.ScriptOnly;
            logMessageReceived = null;
        }
    }
}
