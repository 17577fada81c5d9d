/*
 * Fetches the full record of one group war and offers queries over it. The constructor reads
 * Models.group.groupID while the action is built, so the current group must already be loaded.
 * GroupWarInfo answers victory, pointless and active checks from its own fields. It also picks one
 * standout member from both sides combined, each pick using its own sort order.
 */
using drataVio.models;
using drataVio.models.profiles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace drataVio.core.actions
{
    public sealed class GetGroupWarInfo : AbstractAction<GetGroupWarInfo.Result>
    {
        public GetGroupWarInfo(int warID) : base("getGroupWarInfo", HttpMethod.Get)
        {
            AddField("warID", warID);
            AddField("groupID", Models.group.groupID);
        }

        public class Result : AResult
        {
            public GroupWarInfo warInfo;
        }

        public class GroupWarInfo
        {
            public int warID;
            public DateTime dtStart;
            public DateTime? dtEnd;
            public int winner;
            public GroupProfile group;
            public GroupProfile opponentGroup;
            public int hofPoints;
            public int opponentHofPoints;
            public int points;
            public int opponentPoints;
            public GroupWarMemberStats[] members;
            public GroupWarMemberStats[] opponentMembers;

            public bool IsVictory()
            {
                // Compares the winner with this record's own group rather than Models.group, so
                // the answer comes from the stored war data alone.
                return this.winner == this.group.groupID;
            }

            public bool IsPointless()
            {
                // Both sides must have zero points; the end date plays no part, so a running war
                // at 0:0 also counts.
                return this.points == 0 && this.opponentPoints == 0;
            }

            public bool IsActive()
            {
                // A war with no end date counts as still running.
                return !this.dtEnd.HasValue;
            }

            private IEnumerable<GroupWarMemberStats> allMembers
            {
                get
                {
                    // Own members come first, then the opponents; Concat throws if either array is
                    // null.
                    return this.members.Concat(this.opponentMembers);
                }
            }

            public GroupWarMemberStats GetMVP()
            {
                // Highest points wins, ties go to more kills, then to the lowest userID. For
                // example, two members on 50 points with 3 and 5 kills yield the one with 5. First
                // throws when neither side has any members.
                return this.allMembers
                    .OrderByDescending(x => x.points)
                    .ThenByDescending(x => x.killed)
                    .ThenBy(x => x.profile.userID)
                    .First();
            }

            public GroupWarMemberStats GetMostDangerous()
            {
                // Same scheme with kills first and points as the tie-breaker.
                return this.allMembers
                    .OrderByDescending(x => x.killed)
                    .ThenByDescending(x => x.points)
                    .ThenBy(x => x.profile.userID)
                    .First();
            }

            public GroupWarMemberStats GetMostActive()
            {
                // Ranks by ops, then points, then the lowest userID.
                return this.allMembers
                    .OrderByDescending(x => x.ops)
                    .ThenByDescending(x => x.points)
                    .ThenBy(x => x.profile.userID)
                    .First();
            }
        }

        public class GroupWarMemberStats
        {
            public UserProfile profile;
            public int points;
            public int killed;
            public int lost;
            public int ops;
        }
    }
}
