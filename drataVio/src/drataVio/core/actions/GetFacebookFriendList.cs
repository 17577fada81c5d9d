/*
 * Requests one page of Facebook friends, starting at the given offset. The reply carries a chunk
 * size and FacebookFriend entries. Each entry extends UserProfile with portal ID, first and last
 * name and a friend status of its own.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class GetFacebookFriendList : AbstractAction<GetFacebookFriendList.Result>
    {
        public GetFacebookFriendList(int offset = 0) : base("getFacebookFriendList", HttpMethod.Get)
        {
            AddField("offset", offset);
        }


        public sealed class FacebookFriend : UserProfile
        {
            public string portalUserID;
            public string firstName;
            public string lastName;
            public drataVio.models.profiles.UserProfile.FriendStatus friendStatus;

            /// <summary>
            /// Copies the shared profile fields and the friend status from the given profile,
            /// leaving portalUserID, firstName and lastName as they were, and returns this so calls
            /// can be chained.
            /// </summary>
            public FacebookFriend UpdateWithProfile(IUserProfileable profile)
            {
                this.userID = profile.userID;
                this.image = profile.image;
                this.name = profile.name;
                this.rank = profile.rank;
                this.group = profile.group;
                this.groupRank = profile.groupRank;
                this.friendStatus = profile.friendStatus;
                return this;
            }
        }

        public class Result : AResult
        {
            public int chunkSize;
            public FacebookFriend[] facebookFriends;
        }
    }
}
