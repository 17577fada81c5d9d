/*
 * As a type in the global namespace, an unqualified Debug call in this program resolves here
 * before the UnityEngine import. Log messages pass through ToString into
 * Logging.AddSimpleLogMessage, so a null message throws. Errors, warnings and exceptions are
 * forwarded to UnityEngine.Debug.
 */
using drataVio;
using System;
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace (Intentional use of default namespaces)
public static class Debug {
    public static void Log(object message) {
        Logging.AddSimpleLogMessage(message.ToString());
    }


    public static void Log(object message, Object context) {
        Logging.AddSimpleLogMessage(message.ToString());
    }


    public static void LogError(object message) {
        UnityEngine.Debug.LogError(message);
    }


    public static void LogError(object message, Object context) {
        UnityEngine.Debug.LogError(message, context);
    }


    /// <summary>
    /// The caller's message becomes the outer exception's message, and the original exception is
    /// kept as its inner exception.
    /// </summary>
    public static void LogException(string message, Exception exception) {
        UnityEngine.Debug.LogException(new Exception(message, exception));
    }


    public static void LogException(Exception exception) {
        UnityEngine.Debug.LogException(exception);
    }


    public static void LogException(Exception exception, Object context) {
        UnityEngine.Debug.LogException(exception, context);
    }


    public static void LogWarning(object message) {
        UnityEngine.Debug.LogWarning(message);
    }


    public static void LogWarning(object message, Object context) {
        UnityEngine.Debug.LogWarning(message, context);
    }


    public static void Assert(bool condition) {}

    public static void Assert(bool condition, Object context) {}

    public static void Assert(bool condition, object message) {}

    public static void Assert(bool condition, string message) {}

    public static void Assert(bool condition, object message, Object context) {}

    public static void Assert(bool condition, string message, Object context) {}
}
