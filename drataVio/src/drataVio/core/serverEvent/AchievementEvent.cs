/*
 * Server event with an achievement payload. Fire passes the event to every handler on the static
 * On event, which all instances share.
 */
using drataVio.models.types;

namespace drataVio.core.serverEvent
{
    public class AchievementEvent : IServerEvent
    {
        public Achievement achievement;

        public delegate void OnAchievementEventDelegate(AchievementEvent e);
        public static event OnAchievementEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
