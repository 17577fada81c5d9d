/*
 * Carries an item type and its end time. Fire hands this instance to every handler on the static
 * On event, if any are subscribed.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class DurationItemExpiredEvent : IServerEvent
    {
        public string type;
        public DateTime dtEnd;

        public delegate void OnDurationItemExpiredEventDelegate(DurationItemExpiredEvent e);
        public static event OnDurationItemExpiredEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
