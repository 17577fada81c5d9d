/*
 * Sends removeMember for the user with the given ID from a button, expecting the default result.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class RemoveMember : AbstractUserAction<DefaultResult>
    {
        public RemoveMember(ActionButton button, int userID) : base("removeMember", button)
        {
            AddField("userID", userID);
        }
    }
}
