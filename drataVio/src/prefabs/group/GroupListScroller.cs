/*
 * Infinite scroll list of group search results that fetches the next page when the end is reached.
 * SetData resets the list for a new search term. OnEod requests more results starting at the
 * current data length, unless a request is running or the last page came back short.
 */
using drataVio.core;
using drataVio.core.actions;

namespace prefabs.group
{
public class GroupListScroller : InfiniteScroller<drataVio.core.actions.SearchGroup.GroupScoreProfile>
{
    private string _searchTerm;
    private bool _requestRunning;
    private bool _eod;

    public void SetData(drataVio.core.actions.SearchGroup.GroupScoreProfile[] profiles, int chunkSize, string searchTerm)
    {
        _searchTerm = searchTerm;
        HandleNewData(profiles.Length, chunkSize);
        SetDataAndReset(profiles);
    }

    private void HandleNewData(int dataLength, int chunkSize)
    {
        // A page shorter than the chunk size marks the end of data, e.g. 7 results for a chunk of
        // 20.
        _eod = dataLength < chunkSize;
        _requestRunning = false;
    }

    protected override void OnEod()
    {
        if (_eod || _requestRunning)
        {
            return;
        }

        _requestRunning = true;

        new drataVio.core.actions.SearchGroup(new drataVio.core.actions.ActionButton(), _searchTerm, data.Length).Run(
            result =>
            {
                HandleNewData(result.groups.Length, result.chunkSize);
                if (result.groups.Length != 0)
                {
                    AddData(result.groups);
                }

                _requestRunning = false;
            }, a => _requestRunning = false);
    }
}
}
