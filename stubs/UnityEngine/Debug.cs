// Stand-in for UnityEngine.Debug, UnityEngine.LogType and Unity's exception types (Unity engine). Messages go to the
// console's error stream (standard output stays the host's screen), and to Application.logMessageReceived.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object s_lock = new object();

        /// <summary>Stand-in only: where messages are written (default: the console's error stream).</summary>
        public static TextWriter Writer { get; set; } = Console.Error;

        /// <summary>Stand-in only: messages below this level (Log &lt; Warning &lt; Error) are not written (still reported to logMessageReceived).</summary>
        public static LogType MinimumLevel { get; set; } = LogType.Log;

        /// <summary>
        /// Always true in this stub, whereas Unity gives true only in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }

        static int Rank(LogType t) => t == LogType.Log ? 0 : t == LogType.Warning ? 1 : 2;

        internal static void Write(LogType type, string message, string stackTrace)
        {
            if (Rank(type) >= Rank(MinimumLevel))
            {
                lock (s_lock)
                {
                    try
                    {
                        Writer?.WriteLine("[" + type + "] " + message);
                        if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) Writer?.WriteLine(stackTrace);
                        Writer?.Flush();
                    }
                    catch (ObjectDisposedException) { }
                }
            }
            Application.RaiseLog(message, stackTrace ?? "", type);
        }

        static string Str(object o) => o == null ? "Null" : Convert.ToString(o, CultureInfo.InvariantCulture);

        /// <summary>
        /// Plain Log messages get an empty stack trace here, so logMessageReceived handlers see
        /// none for LogType.Log. Unity passes a script stack trace by default.
        /// </summary>
        public static void Log(object message) => Write(LogType.Log, Str(message), "");
        /// <summary>
        /// The context object is ignored here. Unity uses it to link the console message to that
        /// object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        static string Trace() => new StackTrace(2, false).ToString();

        public static void LogWarning(object message) => Write(LogType.Warning, Str(message), Trace());
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, Str(message), Trace());
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception)
        {
            if (exception == null) { LogError("null exception"); return; }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message,
                (exception.StackTrace ?? "") + (exception.InnerException != null ? "\n---> " + exception.InnerException : ""));
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message), ""); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, ""); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, Str(message), ""); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), ""); }
        public static void LogAssertion(object message) => Write(LogType.Assert, Str(message), "");

        /// <summary>
        /// These draw nothing in this stub. Unity draws the line in the Editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Does nothing here, while Unity pauses the Editor.
        /// </summary>
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
        public MissingReferenceException(string message, Exception inner) : base(message, inner) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }

    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
