/*
 * Carries a happening type, the winning group's profile and its score. Fire passes this instance
 * to every handler on the static On event, which all instances share, and does nothing without
 * subscribers.
 */
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class GroupHappeningEndEvent : IServerEvent
    {
        public string type;
        public IGroupProfile winner;
        public int winnerScore;

        public delegate void OnGroupHappeningEndEventDelegate(GroupHappeningEndEvent e);
        public static event OnGroupHappeningEndEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
