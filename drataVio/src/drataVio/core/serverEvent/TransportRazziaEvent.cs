/*
 * Holds a ware type and an amount. Fire calls the static On handlers with this instance if any are
 * registered.
 */
namespace drataVio.core.serverEvent
{
    public class TransportRazziaEvent : IServerEvent
    {
        public string wareType;
        public int amount;

        public delegate void OnTransportRazziaEventDelegate(TransportRazziaEvent e);
        public static event OnTransportRazziaEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
