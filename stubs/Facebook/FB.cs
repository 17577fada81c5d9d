// Stand-in for the Facebook SDK (Facebook.Unity) as the game calls it: app requests are never sent,
// and every canvas payment answers cancelled, so nothing is ever paid.
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IPayResult : IResult { long ErrorCode { get; } }

    internal class CancelledResult : IPayResult
    {
        public string Error { get { return "cancelled"; } }
        public bool Cancelled { get { return true; } }
        public string RawResult { get { return "{\"cancelled\":true}"; } }
        public long ErrorCode { get { return 1; } }
    }

    public static class FB
    {
        public static void AppRequest(string message, string title = "") { }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null) callback(new CancelledResult());
            }
        }
    }
}

namespace Facebook.Unity.Canvas
{
    internal static class NamespaceHolder { }
}
