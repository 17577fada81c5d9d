/*
 * Carries town map statistics: iteration, duration, ops, killed and lost counts, plus rewards.
 * Fire passes the event to every handler on the static On event and does nothing when none is
 * registered.
 */
using models.types;

namespace drataVio.core.serverEvent
{
    public class ClearMapEvent : IServerEvent
    {
        public TownMapStats townMapStats;

        public class TownMapStats
        {
            public int iteration;
            public int duration;
            public int ops;
            public int killed;
            public int lost;
            public Reward[] rewards;
        }

        public delegate void OnClearMapEventDelegate(ClearMapEvent e);
        public static event OnClearMapEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
