/*
 * Holds a type, position, coins and score. Fire passes itself to the static On handlers and skips
 * the call when no handler is attached.
 */
namespace drataVio.core.serverEvent
{
    public class GroupHappeningWinEvent : IServerEvent
    {
        public string type;
        public int pos;
        public int coins;
        public int score;

        public delegate void OnGroupHappeningWinEventDelegate(GroupHappeningWinEvent e);
        public static event OnGroupHappeningWinEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
