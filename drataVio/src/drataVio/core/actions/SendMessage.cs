/*
 * Sends a private message to one or more recipients. The single-recipient constructor wraps the
 * profile in an array and hands it to the list constructor.
 */
using drataVio.models.profiles;
using System.Collections.Generic;
using System.Linq;

namespace drataVio.core.actions
{
    public sealed class SendMessage : AbstractUserAction<DefaultResult>
    {
        public SendMessage(ActionButton button, IUserProfile recipient, string message) : this(button,
            new[] {recipient}, message)
        {
        }

        public SendMessage(ActionButton button, IEnumerable<IUserProfile> recipients,
            string message) : base("sendMessage", button)
        {
            AddField("message", message);
            // Only the recipients' IDs are sent, as one JSON-serialized list; a null sequence
            // makes Select throw.
            AddField("recipients", JsonHelper.Serialize(recipients.Select(v => v.userID)));
        }
    }
}
