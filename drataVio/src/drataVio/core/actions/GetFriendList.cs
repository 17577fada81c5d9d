/*
 * Requests one page of friends from the given offset; the reply holds a chunk size and Friend
 * entries that add online state, friend status and an iteration counter to UserProfile.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class GetFriendList : AbstractAction<GetFriendList.Result>
    {
        public GetFriendList(int offset = 0) : base("getFriendList", HttpMethod.Get)
        {
            AddField("offset", offset);
        }


        public sealed class Friend : UserProfile
        {
            public bool online;
            public drataVio.models.profiles.UserProfile.FriendStatus friendStatus;

            public int iteration;

            /// <summary>
            /// Overwrites the shared profile fields and friend status from the given profile, keeps
            /// online and iteration untouched, and returns this for chaining.
            /// </summary>
            public Friend UpdateWithProfile(IUserProfileable profile)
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
            public Friend[] friends;
        }
    }
}
