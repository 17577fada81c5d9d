/*
 * Holds the new rank. Fire calls the static On handlers with this instance when any are
 * registered.
 */
namespace drataVio.core.serverEvent
{
    public class RankUpEvent : IServerEvent
    {
        public int newRank;

        public delegate void OnRankUpEventDelegate(RankUpEvent e);
        public static event OnRankUpEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
