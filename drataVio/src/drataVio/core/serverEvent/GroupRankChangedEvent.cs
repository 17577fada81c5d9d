/*
 * Carries a change type string. Fire invokes every handler of the static On event with this
 * instance, if any are attached.
 */
namespace drataVio.core.serverEvent
{
    public class GroupRankChangedEvent : IServerEvent
    {
        public string changeType;

        public delegate void OnGroupRankChangedEventDelegate(GroupRankChangedEvent e);
        public static event OnGroupRankChangedEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
