/*
 * Asks the server for a payment URL, returned as one string; the request sends no fields.
 */
namespace drataVio.core.actions
{
    public sealed class GetPay3Url : AbstractAction<GetPay3Url.Result>
    {
        public GetPay3Url() : base("getPay3Url", HttpMethod.Get)
        {
        }

        public sealed class Result : AResult
        {
            public string url;
        }
    }
}
