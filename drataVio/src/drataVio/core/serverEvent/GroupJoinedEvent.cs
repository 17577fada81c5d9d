/*
 * Carries the group text. Fire raises the static On event with this instance and does nothing when
 * there are no subscribers.
 */
namespace drataVio.core.serverEvent
{
    public class GroupJoinedEvent : IServerEvent
    {
        public string groupText;

        public delegate void OnGroupJoinedEventDelegate(GroupJoinedEvent e);
        public static event OnGroupJoinedEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
