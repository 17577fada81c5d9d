/*
 * A request signal with no data. Fire invokes the static On event with this instance if a handler
 * is attached.
 */
namespace drataVio.core.serverEvent
{
    public class RequestCampaignTokenEvent : IServerEvent
    {
        public delegate void OnRequestCampaignTokenEventDelegate(RequestCampaignTokenEvent e);
        public static event OnRequestCampaignTokenEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
