/*
 * Posts a chat message from a button, sending the channel's enum name as type.
 */
using drataVio.models.types;

namespace drataVio.core.actions
{
    public sealed class SendChatMessage : AbstractUserAction<DefaultResult>
    {
        public SendChatMessage(ActionButton button, Chat.Channel channel, string message) : base("sendChatMessage",
            button)
        {
            AddField("type", channel.ToString());
            AddField("message", message);

            // Only the lang channel also carries the app's two-letter language code.
            if (channel == Chat.Channel.lang)
            {
                AddField("lang", App.Culture.TwoLetterISOLanguageName);
            }
        }
    }
}
