/*
 * Carries the new challenge rank. Fire calls the static On handlers with this instance and does
 * nothing without subscribers.
 */
namespace drataVio.core.serverEvent
{
    public class ChallengeRankUpEvent : IServerEvent
    {
        public int newRank;

        public delegate void OnChallengeRankUpEventDelegate(ChallengeRankUpEvent e);
        public static event OnChallengeRankUpEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
