/*
 * Requests one page of a ranking of the given type. Its entries are IRankProfile values, each
 * either a user or a group rank profile with a position and score. Callers tell the two kinds
 * apart through IRankProfile and IRankProfileView: Accept calls the Visit overload for the
 * concrete class.
 */
using drataVio.models.profiles;
using System;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class GetRanking : AbstractAction<GetRanking.Result>
    {
        /// <summary>
        /// Passed to the base constructor to pair the names userRank and groupRank with the two
        /// profile classes below; GetRankingHappening and GetRankingHof pass this same dictionary.
        /// </summary>
        public static readonly Dictionary<string, Type> ADDITIONAL_MAPPINGS = new Dictionary<string, Type>
        {
            {"userRank", typeof(UserRankProfile)},
            {"groupRank", typeof(GroupRankProfile)}
        };

        public GetRanking(drataVio.models.types.Ranking type, int offset) : base("getRanking", HttpMethod.Get, ADDITIONAL_MAPPINGS)
        {
            // The ranking type is sent by its enum member name.
            AddField("type", type.ToString());
            AddField("offset", offset);
        }

        public sealed class UserRankProfile : UserProfile, IRankProfile
        {
            public int position;
            public int score;

            public void Accept(IRankProfileView view)
            {
                // Picks the user overload of Visit at compile time; GroupRankProfile does the same
                // for groups.
                view.Visit(this);
            }
        }

        public sealed class GroupRankProfile : GroupProfile, IRankProfile
        {
            public int position;
            public int score;

            public void Accept(IRankProfileView view)
            {
                view.Visit(this);
            }
        }

        public class Result : AResult
        {
            public string type;
            public int chunkSize;
            public IRankProfile[] ranking;
            public IRankProfile[] range;
        }

        public interface IRankProfile
        {
            void Accept(IRankProfileView view);
        }

        public interface IRankProfileView
        {
            void Visit(UserRankProfile profile);
            void Visit(GroupRankProfile profile);
        }
    }
}
