/*
 * Requests a ranking of the given type from an offset that defaults to 0. It reuses GetRanking's
 * result fields and type mappings and adds a leaders list.
 */
using drataVio.models.types;

namespace drataVio.core.actions
{
    public sealed class GetRankingHappening : AbstractAction<GetRankingHappening.Result>
    {
        public GetRankingHappening(Ranking type, int offset = 0) : base("getRankingHappening", HttpMethod.Get, GetRanking.ADDITIONAL_MAPPINGS)
        {
            AddField("type", type.ToString());
            AddField("offset", offset);
        }

        public sealed class Result : GetRanking.Result
        {
            public GetRanking.IRankProfile[] leaders;
        }
    }
}
