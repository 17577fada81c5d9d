// Stand-in for the Facebook SDK (Facebook.Unity): sign-in and billing that never succeed. FB.Init reports ready,
// the player is never logged in, every login, request and graph call answers cancelled, every payment stays unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { IList<object> ResultList { get; } Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IPayResult : IResult { long ErrorCode { get; } }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    // The one answer every call gets: cancelled, nothing granted, nothing paid.
    internal class CancelledResult : ILoginResult, IGraphResult, IAppRequestResult, IPayResult
    {
        public string Error { get { return "cancelled"; } }
        public bool Cancelled { get { return true; } }
        public string RawResult { get { return "{\"cancelled\":true}"; } }
        public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object> { { "cancelled", true } }; } }
        public AccessToken AccessToken { get { return null; } }
        public IList<object> ResultList { get { return new List<object>(); } }
        public Texture2D Texture { get { return null; } }
        public string RequestID { get { return null; } }
        public IEnumerable<string> To { get { return new string[0]; } }
        public long ErrorCode { get { return 1; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback);
        }

        public static void LogOut() { }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Answer(callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(callback);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        private static void Answer<T>(FacebookDelegate<T> callback) where T : class, IResult
        {
            if (callback != null) callback(new CancelledResult() as T);
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback);
            }
        }
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "AchievedLevel";
        public const string ActivatedApp = "ActivatedApp";
        public const string CompletedRegistration = "CompletedRegistration";
        public const string CompletedTutorial = "CompletedTutorial";
        public const string InitiatedCheckout = "InitiatedCheckout";
        public const string Purchased = "Purchased";
        public const string SpentCredits = "SpentCredits";
        public const string UnlockedAchievement = "UnlockedAchievement";
        public const string ViewedContent = "ViewedContent";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "ContentID";
        public const string ContentType = "ContentType";
        public const string Currency = "Currency";
        public const string Description = "Description";
        public const string Level = "Level";
        public const string NumItems = "NumItems";
        public const string Success = "Success";
    }
}

namespace Facebook.Unity.Canvas
{
    internal static class NamespaceHolder { }
}
