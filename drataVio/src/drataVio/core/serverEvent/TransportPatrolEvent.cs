/*
 * Carries a ware type and an amount. Fire hands this instance to every static On handler when at
 * least one exists.
 */
namespace drataVio.core.serverEvent
{
    public class TransportPatrolEvent : IServerEvent
    {
        public string wareType;
        public int amount;

        public delegate void OnTransportPatrolEventDelegate(TransportPatrolEvent e);
        public static event OnTransportPatrolEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
