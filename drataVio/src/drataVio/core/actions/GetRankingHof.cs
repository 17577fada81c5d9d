/*
 * Requests a hall-of-fame ranking for a type, offset and month index, sharing GetRanking's
 * mappings. The reply adds the index used, month labels, an optional end time and leaders to the
 * usual ranking fields.
 */
using drataVio.models.types;
using System;

namespace drataVio.core.actions
{
    public sealed class GetRankingHof : AbstractAction<GetRankingHof.Result>
    {
        public GetRankingHof(Ranking type, int offset, int yearMonthIndex) : base("getRankingHof", HttpMethod.Get, GetRanking.ADDITIONAL_MAPPINGS)
        {
            AddField("type", type.ToString());
            AddField("offset", offset);
            AddField("yearMonthIndex", yearMonthIndex);
        }

        public sealed class Result : GetRanking.Result
        {
            public int yearMonthIndex;
            public string[] yearMonth;
            public DateTime? dtHofEnd;
            public GetRanking.IRankProfile[] leaders;
        }
    }
}
