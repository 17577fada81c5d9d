/*
 * Holds a ware type. Fire invokes the static On event with this instance, or does nothing when
 * there are no subscribers.
 */
namespace drataVio.core.serverEvent
{
    public class TransportBlockEvent : IServerEvent
    {
        public string wareType;

        public delegate void OnTransportBlockEventDelegate(TransportBlockEvent e);
        public static event OnTransportBlockEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
