/*
 * Carries one chat message. Fire passes the event to all handlers registered on the class-wide
 * static On event, if there are any.
 */
using drataVio.models.chat;

namespace drataVio.core.serverEvent
{
    public class ChatMessageEvent : IServerEvent
    {
        public Message message;

        public delegate void OnChatMessageEventDelegate(ChatMessageEvent e);
        public static event OnChatMessageEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
