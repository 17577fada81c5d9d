/*
 * A signal with no fields. Fire invokes the static On event with this instance, or does nothing
 * when there are no handlers.
 */
namespace drataVio.core.serverEvent
{
    public class PartnerPixelEvent : IServerEvent
    {
        public delegate void OnPartnerPixelEventDelegate(PartnerPixelEvent e);
        public static event OnPartnerPixelEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
