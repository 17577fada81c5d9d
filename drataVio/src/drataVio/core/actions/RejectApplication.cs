/*
 * Sends rejectApplication for the user with the given ID, triggered from a button.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class RejectApplication : AbstractUserAction<DefaultResult>
    {
        public RejectApplication(ActionButton button, int userID) : base("rejectApplication", button)
        {
            AddField("userID", userID);
        }
    }
}
