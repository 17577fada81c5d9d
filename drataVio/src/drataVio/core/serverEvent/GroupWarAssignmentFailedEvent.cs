/*
 * A signal with no data. Fire calls the static On handlers with this instance and does nothing
 * when the event has none.
 */
namespace drataVio.core.serverEvent
{
    public class GroupWarAssignmentFailedEvent : IServerEvent
    {
        public delegate void OnGroupWarAssignmentFailedEventDelegate(GroupWarAssignmentFailedEvent e);
        public static event OnGroupWarAssignmentFailedEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
