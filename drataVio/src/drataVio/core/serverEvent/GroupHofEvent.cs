/*
 * Holds a place, coins and a message ID. Fire invokes the static On event with this instance when
 * at least one handler exists.
 */
namespace drataVio.core.serverEvent
{
    public class GroupHofEvent : IServerEvent
    {
        public int place;
        public int coins;
        public string messageID;

        public delegate void OnGroupHofEventDelegate(GroupHofEvent e);
        public static event OnGroupHofEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
