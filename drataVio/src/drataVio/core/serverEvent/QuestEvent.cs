/*
 * Carries a User.UserQuest. Fire passes this instance to all static On handlers, or returns when
 * there are none.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class QuestEvent : IServerEvent
    {
        public User.UserQuest quest;

        public delegate void OnQuestEventDelegate(QuestEvent e);
        public static event OnQuestEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
