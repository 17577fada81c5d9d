/*
 * Pages Facebook friends into an infinite scroller and loads the next chunk when the end of the
 * list is reached. Each page request sends the number of friends already loaded as its offset.
 * Comparing the last chunk's length with the chunk size decides whether more can be fetched.
 */
using System;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs
{
    public class FacebookScroller : InfiniteScroller<GetFacebookFriendList.FacebookFriend>
    {
        private bool _requestRunning;
        private bool _eod;


        public void SetData(GetFacebookFriendList.FacebookFriend[] friends, int chunkSize)
        {
            HandleNewData(friends.Length, chunkSize);
            SetDataAndReset(friends);
        }
        
        /// <summary>
        /// Only updates a friend already in the list. Profiles that are not found are ignored, and
        /// an empty list stays empty.
        /// </summary>
        public void UpdateData(IUserProfileable newData)
        {
            if (IsEmpty()) return;

            var index = Array.FindIndex(data, x => x.userID == newData.userID);
            if (index >= 0)
            {
                data[index].UpdateWithProfile(newData);
                
                SetData(data);
            }
        }

        private void HandleNewData(int dataLength, int chunkSize)
        {
            // A short chunk ends the list: with a chunk size of 20, a result of 13 sets _eod, so
            // OnEod stops requesting.
            _eod = dataLength < chunkSize;
            _requestRunning = false;
        }

        protected override void OnEod()
        {
            // Skips while a request is in flight, so repeated end-of-list calls send only one
            // request.
            if (_eod || _requestRunning) return;

            _requestRunning = true;

            new GetFacebookFriendList(data.Length)
                .Run(result =>
                {
                    HandleNewData(result.facebookFriends.Length, result.chunkSize);

                    // The error callback only clears _requestRunning, so a later end-of-list call
                    // retries the same offset.
                    if (result.facebookFriends.Length != 0) AddData(result.facebookFriends);
                }, _ => { _requestRunning = false; });
        }
    }
}
