/*
 * Sends removeFriend with only the userID of the given profile; the reply uses GetUser's result
 * shape.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class RemoveFriend : AbstractUserAction<GetUser.Result>
    {
        public RemoveFriend(ActionButton button, IUserProfile user) : base("removeFriend", button)
        {
            AddField("userID", user.userID);
        }
    }
}
