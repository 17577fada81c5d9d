// Stand-in for UnityEngine.Assertions (Unity engine): Assert, as in a development build (a failed assertion is logged
// as an error; raiseExceptions makes it throw AssertionException instead). The game imports the namespace only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        public static bool raiseExceptions = false;

        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogError("Assertion failed. " + message + (userMessage == null ? "" : " " + userMessage));
        }

        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value, string message = null) where T : class { if (!(value == null || value is Object o && o == null)) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T value, string message = null) where T : class { if (value == null || value is Object o && o == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
        public static void AreApproximatelyEqual(float expected, float actual, string message = null) { if (Math.Abs(expected - actual) > 1e-5f) Fail("Values are not close enough.", message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message = null) { if (Math.Abs(expected - actual) > tolerance) Fail("Values are not close enough.", message); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Stand-in for UnityEngine.SocialPlatforms (Unity engine); the game imports the namespace but uses nothing of it.
    // Only names that cannot clash with the game's own (its IUserProfile etc.) are declared.
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
    public enum UserScope { Global = 0, FriendsOnly = 1 }
}
