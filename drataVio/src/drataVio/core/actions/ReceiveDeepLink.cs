/*
 * Forwards the URL of a received deep link to the server as deepLinkUrl.
 */
namespace drataVio.core.actions
{
    public sealed class ReceiveDeepLink : AbstractAction<DefaultResult>
    {
        public ReceiveDeepLink(string deepLinkUrl) : base("receiveDeepLink")
        {
            AddField("deepLinkUrl", deepLinkUrl);
        }
    }
}
