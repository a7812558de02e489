// Plain stand-in of the Unity engine's Application: level loading (done by Runtime at the end of
// the frame, the scene itself built by the host), the data paths the host sets, the log callback,
// OpenURL (logged) and Quit.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logCallback;

        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static bool isLoadingLevel { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get; internal set; }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always reports LinuxPlayer in this stub, whatever machine runs it, unlike Unity, which
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool hasQuit { get; internal set; }
        public static string lastOpenedURL { get; internal set; }

        public static void LoadLevel(string name)
        {
            Runtime.pendingLevel = name;
            isLoadingLevel = true;
        }

        public static void Quit()
        {
            // Here Quit only sets hasQuit and logs, while Unity's player shuts itself down.
            hasQuit = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("Application.OpenURL " + url);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        internal static void Write(string message, LogType type, string stackTrace = null)
        {
            if (stackTrace == null)
                stackTrace = type == LogType.Log ? string.Empty : Environment.StackTrace;
            if (Host.Log != null)
                Host.Log(message, stackTrace, type);
            var callback = logCallback;
            if (callback != null)
                callback(message, stackTrace, type);
        }
    }
}
