/*
 * Reports one chat message by its ID, with its chat type name as the channel; the message
 * parameter comes before the button.
 */
using drataVio.models.chat;

namespace drataVio.core.actions
{
    public sealed class ReportChatMessage : AbstractUserAction<DefaultResult>
    {
        public ReportChatMessage(Message message, ActionButton button) : base("reportChatMessage", button)
        {
            AddField("messageID", message.messageID);
            AddField("channel", message.chatType.ToString());
        }
    }
}
