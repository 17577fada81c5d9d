/*
 * Wraps a group war info record. Fire passes this instance to the handlers on the static On event,
 * or returns when there are none.
 */
using drataVio.core.actions;

namespace drataVio.core.serverEvent
{
    public class GroupWarEndEvent : IServerEvent
    {
        public GetGroupWarInfo.GroupWarInfo groupWar;

        public delegate void OnGroupWarEndEventDelegate(GroupWarEndEvent e);
        public static event OnGroupWarEndEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
