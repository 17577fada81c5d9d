/*
 * Carries the buyer's profile and the ware type. Fire passes this instance to the static On
 * handlers when any are attached.
 */
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class SoldDecorationWareEvent : IServerEvent
    {
        public IUserProfile buyer;
        public string wareType;

        public delegate void OnSoldDecorationWareEventDelegate(SoldDecorationWareEvent e);
        public static event OnSoldDecorationWareEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
