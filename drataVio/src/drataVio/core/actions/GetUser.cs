/*
 * Fetches the profile of the user with the given ID, returned as an IUserProfileable.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class GetUser : AbstractAction<GetUser.Result>
    {
        public GetUser(int userID) : base("getUser", HttpMethod.Get)
        {
            AddField("userID", userID);
        }

        public class Result : AResult
        {
            public IUserProfileable user;
        }
    }
}
