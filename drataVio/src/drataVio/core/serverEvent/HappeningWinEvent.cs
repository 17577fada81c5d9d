/*
 * Holds a type, position, coins and score. Fire invokes the static On event with this instance
 * when at least one handler is attached.
 */
namespace drataVio.core.serverEvent
{
    public class HappeningWinEvent : IServerEvent
    {
        public string type;
        public int pos;
        public int coins;
        public int score;

        public delegate void OnHappeningWinEventDelegate(HappeningWinEvent e);
        public static event OnHappeningWinEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
