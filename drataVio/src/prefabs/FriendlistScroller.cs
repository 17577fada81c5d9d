/*
 * Pages the in-game friend list into an infinite scroller as rows of five friends. Every Row
 * points at one shared friend array with its own start and end index, so data[0].friends is the
 * full list. Adding, removing or loading friends rebuilds that array and then all the rows with
 * ToRows. The next chunk is requested when the end is reached, using the number of friends already
 * loaded as the offset.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;
using drataVio.models.types;

namespace prefabs
{
    public class FriendlistScroller : InfiniteScroller<FriendlistScroller.Row>
    {
        /// <summary>
        /// A row keeps a reference to the whole friend array plus a half-open range, not a copy of
        /// its five friends.
        /// </summary>
        public struct Row
        {
            public GetFriendList.Friend[] friends;
            public readonly int startIndex;
            public readonly int endIndex;
            
            public Row(GetFriendList.Friend[] friends, int startIndex, int endIndex)
            {
                this.friends = friends;
                this.startIndex = startIndex;
                this.endIndex = endIndex;
            }
        }

        private bool _requestRunning;
        private bool _eod;
        
        private const int ROW_LENGTH = 5;

        public void SetData(GetFriendList.Friend[] friends, int chunkSize)
        {
            HandleNewData(friends.Length, chunkSize);
            SetDataAndReset(ToRows(friends));
        }
        
        public void UpdateData(IUserProfileable newData)
        {
            // An empty list is started with the one profile passed in.
            if (IsEmpty())
            {
                SetData(ToRows(new[] {new GetFriendList.Friend().UpdateWithProfile(newData)}));

                return;
            }

            var dataArr = data[0].friends;
            int dataIndex = Array.FindIndex(dataArr, x => x.userID == newData.userID);
            
            if (dataIndex >= 0)
            {
                // A player who is no longer a friend, with status none or disabled, is removed;
                // other statuses update the entry in place.
                if (newData.friendStatus == UserProfile.FriendStatus.none || newData.friendStatus == UserProfile.FriendStatus.disabled)
                {
                    dataArr = dataArr.Where(x => x.userID != newData.userID).ToArray();
                }
                else
                {
                    dataArr[dataIndex].UpdateWithProfile(newData);
                }
            }
            else
            {
                // A player not yet listed is appended as a new entry built from the profile.
                Utilities.AddAll(ref dataArr, new[] { new GetFriendList.Friend().UpdateWithProfile(newData) });
            }

            SetData(ToRows(dataArr));
        }

        private void HandleNewData(int dataLength, int chunkSize)
        {
            _eod = dataLength < chunkSize;
            _requestRunning = false;
        }

        public static Row[] ToRows(GetFriendList.Friend[] friends)
        {
            // Rounds up: 12 friends give (12 + 4) / 5 = 3 rows, covering 0 to 5, 5 to 10 and 10 to
            // 12. No friends give no rows.
            var result = new Row[(friends.Length + ROW_LENGTH - 1) / ROW_LENGTH];

            for (int i = 0, j = result.Length, startIndex = 0; i < j; ++i, startIndex += ROW_LENGTH)
            {
                result[i] = new Row(friends, startIndex, Math.Min(startIndex + ROW_LENGTH, friends.Length));
            }

            return result;
        }
        
        protected override void OnEod()
        {
            if (_eod || _requestRunning) return;
            
            _requestRunning = true;

            // The offset is the number of friends loaded so far, or 0 for an empty list.
            new GetFriendList(IsEmpty() ? 0 : data[0].friends.Length)
                .Run(result =>
                {
                    HandleNewData(result.friends.Length, result.chunkSize);

                    if (result.friends.Length != 0)
                    {
                        if (IsEmpty())
                        {
                            SetData(ToRows(result.friends));
                        }
                        else
                        {
                            // New friends are appended to the shared array, and the rows are
                            // rebuilt so the last partial row fills up.
                            Utilities.AddAll(ref data[0].friends, result.friends);
                            SetData(ToRows(data[0].friends));
                        }
                    }
                }, _ => { _requestRunning = false; });
        }
    }
}
