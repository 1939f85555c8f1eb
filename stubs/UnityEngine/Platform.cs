// Stand-in for UnityEngine's platform classes (Unity is not available here): Application, Screen,
// QualitySettings, SleepTimeout, Debug, LogType, Input and KeyCode. Debug writes to standard error
// and raises Application's log events; Input reports the key presses the player program makes with
// PressKey.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        private static int s_targetFrameRate = -1;

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get { return s_targetFrameRate; } set { s_targetFrameRate = value; } }

        // Settable here (read-only in Unity) so tests can take the device offline.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// OpenURL only logs the address here; Unity opens it in the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>
        /// Quit only logs here and the program keeps running; in a Unity player it closes the
        /// application.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            Raise(logMessageReceived, condition, stackTrace, type);
            Raise(logMessageReceivedThreaded, condition, stackTrace, type);
        }

        private static void Raise(LogCallback callback, string condition, string stackTrace, LogType type)
        {
            if (callback == null) return;
            foreach (LogCallback handler in callback.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Exception in log callback: " + e);
                }
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // A 1080x1920 phone held upright until SetResolution changes it.
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// The new size shows in width and height at once here; Unity applies a resolution change
        /// only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Debug
    {
        private static readonly object s_lock = new object();

        public static void Log(object message) { Write(LogType.Log, message, ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogError(object message) { Write(LogType.Error, message, ""); }

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_lock)
            {
                string prefix = type == LogType.Log ? "" : type + ": ";
                Console.Error.WriteLine(prefix + text);
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    /// <summary>
    /// Only a few of Unity's key codes are defined, with the same numbers Unity gives them.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    // A pressed key is down for the next frame; EndFrame, called by the engine loop at the end of
    // each frame, releases it.
    public static class Input
    {
        private static readonly object s_lock = new object();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { lock (s_lock) return s_down.Contains(key); }

        public static void PressKey(KeyCode key)
        {
            lock (s_lock)
            {
                s_down.Add(key);
            }
        }

        public static void EndFrame()
        {
            lock (s_lock)
            {
                s_down.Clear();
            }
        }
    }
}
