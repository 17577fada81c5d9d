/*
 * Wraps a User.UserQuest. Fire invokes the static On event with this instance and skips the call
 * when no handler exists.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class QuestDailyEvent : IServerEvent
    {
        public User.UserQuest quest;

        public delegate void OnQuestDailyEventDelegate(QuestDailyEvent e);
        public static event OnQuestDailyEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
