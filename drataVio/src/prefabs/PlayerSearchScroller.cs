/*
 * Pages user search results into an infinite scroller and fetches the next chunk for the same
 * search term when the end is reached. SetData stores the term and resets the list. Each later
 * page request sends the number of results already loaded as the offset.
 */
using System;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs
{
    public class PlayerSearchScroller : InfiniteScroller<IUserProfileable>
    {
        private string _searchTerm;
        
        private bool _requestRunning;
        private bool _eod;

        public void SetData(IUserProfileable[] profiles, int chunkSize, string searchTerm)
        {
            _searchTerm = searchTerm;
            HandleNewData(profiles.Length, chunkSize);
            SetDataAndReset(profiles);
        }
        
        /// <summary>
        /// Replaces the listed profile with the new one. Profiles not in the results are ignored,
        /// and so is any update to an empty list.
        /// </summary>
        public void UpdateData(IUserProfileable newData)
        {
            if (IsEmpty()) return;

            var index = Array.FindIndex(data, x => x.userID == newData.userID);
            if (index >= 0)
            {
                data[index] = newData;
                
                SetData(data);
            }
        }
        
        private void HandleNewData(int dataLength, int chunkSize)
        {
            // Fewer results than the chunk size mark the end, e.g. 7 results for a chunk size of
            // 20.
            _eod = dataLength < chunkSize;
            _requestRunning = false;
        }

        protected override void OnEod()
        {
            if (_eod || _requestRunning) return;

            _requestRunning = true;

            // No button is passed to the ActionButton for this paging request. The error callback
            // clears the running flag so that a later call can retry.
            new SearchUsers(new ActionButton(), _searchTerm, data.Length)
                .Run(result =>
                {
                    HandleNewData(result.users.Length, result.chunkSize);

                    if (result.users.Length != 0) AddData(result.users);
                }, _ => { _requestRunning = false; });
        }
    }
}
