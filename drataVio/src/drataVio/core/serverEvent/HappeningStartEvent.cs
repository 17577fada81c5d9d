/*
 * Carries a type and an end time. Fire hands this instance to the handlers of the static On event
 * and does nothing if none are registered.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class HappeningStartEvent : IServerEvent
    {
        public string type;
        public DateTime dtEnd;

        public delegate void OnHappeningStartEventDelegate(HappeningStartEvent e);
        public static event OnHappeningStartEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
