/*
 * Holds a ware type and an amount. Fire invokes every static On handler with this instance and
 * does nothing without subscribers.
 */
namespace drataVio.core.serverEvent
{
    public class OutpostRobbedEvent : IServerEvent
    {
        public string wareType;
        public int amount;

        public delegate void OnOutpostRobbedEventDelegate(OutpostRobbedEvent e);
        public static event OnOutpostRobbedEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
