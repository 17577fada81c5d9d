// Stand-in for UnityEngine.Application and the platform enums (Unity engine): the device is an Android phone with
// English as language and a reachable network; persistentDataPath is a folder of the run (env UNITY_DATA_PATH, else
// ./run-data); OpenURL prints "OpenURL <url>" on standard output; Quit sets EngineLoop.QuitRequested.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
        WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    public enum SystemLanguage
    {
        Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Polish = 27, Portuguese = 28, Russian = 30,
        Spanish = 34, Turkish = 37
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var main = EngineLoop.MainThreadId;
            if (main >= 0 && main != Environment.CurrentManagedThreadId)
            {
                // as in Unity, logMessageReceived runs on the main thread
                EngineLoop.Post(() => RaiseMain(condition, stackTrace, type));
                return;
            }
            RaiseMain(condition, stackTrace, type);
        }

        static void RaiseMain(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception) { /* a failing log handler must not loop back into the log */ }
        }

        /// <summary>Stand-in only: the device's values, settable by the host or a test.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0.0";

        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "run-data");
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL " + url);
            Console.Out.Flush();
        }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
        }
    }
}
