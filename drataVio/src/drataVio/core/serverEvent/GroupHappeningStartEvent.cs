/*
 * Carries a type string and an end time. Fire hands this instance to all handlers of the static On
 * event, or does nothing when there are none.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class GroupHappeningStartEvent : IServerEvent
    {
        public string type;
        public DateTime dtEnd;

        public delegate void OnGroupHappeningStartEventDelegate(GroupHappeningStartEvent e);
        public static event OnGroupHappeningStartEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
