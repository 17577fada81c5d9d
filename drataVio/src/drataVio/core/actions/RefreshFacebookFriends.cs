/*
 * Sends a Facebook access token from a button and reads the reply in the GetFacebookFriendList
 * result shape.
 */
namespace drataVio.core.actions
{
    public sealed class RefreshFacebookFriends : AbstractUserAction<GetFacebookFriendList.Result>
    {
        public RefreshFacebookFriends(ActionButton button, string accessToken) : base("refreshFacebookFriends", button)
        {
            AddField("facebookToken", accessToken);
        }
    }
}
