/*
 * Infinite list of ranking entries that fetches further chunks on demand, using the current data
 * length as the offset.
 */
using UnityEngine;

using drataVio.core.actions;
using drataVio.models.types;

namespace prefabs.rankings {
  public class RankingScroller : InfiniteScroller<GetRanking.IRankProfile> {
    private Ranking _ranking;
    private int _yearMonthIndex;

    private bool _eod;
    private bool _requestRunning;

    public void SetData(Ranking ranking, int yearMonthIndex, GetRanking.IRankProfile[] profiles, int chunkSize) {
      _ranking = ranking;
      _yearMonthIndex = yearMonthIndex;

      HandleNewData(profiles.Length, chunkSize);

      SetDataAndReset(profiles);
    }

    public Ranking ranking => _ranking;

    private void HandleNewData(int dataLength, int chunkSize) {
      // A short chunk ends paging: with chunkSize 50, receiving 37 sets _eod so no more requests
      // go out, while receiving 50 allows another.
      _eod               = dataLength < chunkSize;
      _requestRunning = false;
    }

    protected override void OnEod() {
      // Blocks a second request while one is pending.
      if (_eod || _requestRunning) return;

      _requestRunning = true;

      if (_ranking.isHappening) {
        new GetRankingHappening(_ranking, data.Length).Run(OnFetchSuccess, OnFetchError);
      }
      else if (_ranking.isHof) {
        new GetRankingHof(_ranking, data.Length, _yearMonthIndex).Run(OnFetchSuccess, OnFetchError);
      }
      else {
        new GetRanking(_ranking, data.Length).Run(OnFetchSuccess, OnFetchError);
      }
    }

    private void OnFetchSuccess<T>(T result) where T : GetRanking.Result {
      HandleNewData(result.ranking.Length, result.chunkSize);

      // Empty chunks are not appended, but they still set _eod via HandleNewData.
      if (result.ranking.Length > 0) AddData(result.ranking);
    }

    private void OnFetchError<T>(T result) where T : GetRanking.Result {
      // Clears only the pending flag, so the next OnEod call retries the same offset.
      _requestRunning = false;
    }
  }
}
