/*
 * Builds the addApplication request from a group ID and a message; the button stays disabled until
 * the reply.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class AddApplication : AbstractUserAction<DefaultResult>
    {
        public AddApplication(ActionButton button, int groupID, string message)
            : base("addApplication", button)
        {
            AddField("groupID", groupID);
            AddField("message", message);
        }
    }
}
