/*
 * Fetches challenge rankings via HTTP GET: a range ranking and a top-players ranking, each entry a
 * user profile with added position, score and challenge rank.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
  public sealed class GetChallengeOverview : AbstractAction<GetChallengeOverview.Result> {

    public sealed class ChallengeRankProfile : UserProfile {
      public int position;
      public int score;
      public int challengeRank;
    }

    public sealed class Result : AResult {
      public ChallengeRankProfile[] myRangeRanking;
      public ChallengeRankProfile[] topPlayersRanking;
    }

    /// <summary>
    /// Passed to the base constructor so that this action's reply maps the userChallengeRank type
    /// name to ChallengeRankProfile.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Type> ADDITIONAL_MAPPINGS =
      new System.Collections.Generic.Dictionary<string, System.Type>() {
        {"userChallengeRank", typeof(ChallengeRankProfile)}
      };

    public GetChallengeOverview()
      : base("getChallengeOverview", HttpMethod.Get, ADDITIONAL_MAPPINGS) {
    }

  }
}
