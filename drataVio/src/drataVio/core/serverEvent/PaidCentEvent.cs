/*
 * Holds the previous and current paid-cent values. Fire passes this instance to the static On
 * handlers if any are registered.
 */
namespace drataVio.core.serverEvent
{
    public class PaidCentEvent : IServerEvent
    {
        public int previousPaidCent;
        public int paidCent;

        public delegate void OnPaidCentEventDelegate(PaidCentEvent e);
        public static event OnPaidCentEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
