/*
 * Holds place, coins and messageID, and Fire passes the event to every handler of the static On
 * event, doing nothing when none is subscribed.
 */
using drataVio.core.serverEvent;

namespace drataVio.core.serverEvent
{
    public class UserHofEvent : IServerEvent
    {
        public int place;
        public int coins;
        public string messageID;

        public delegate void OnUserHofEventDelegate(UserHofEvent e);
        public static event OnUserHofEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
