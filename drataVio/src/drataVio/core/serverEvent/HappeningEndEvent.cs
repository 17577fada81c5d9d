/*
 * Carries a type, the winning user profile and the winner's score. Fire passes this instance to
 * the static On handlers when any are attached.
 */
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class HappeningEndEvent : IServerEvent
    {
        public string type;
        public IUserProfile winner;
        public int winnerScore;

        public delegate void OnHappeningEndEventDelegate(HappeningEndEvent e);
        public static event OnHappeningEndEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
