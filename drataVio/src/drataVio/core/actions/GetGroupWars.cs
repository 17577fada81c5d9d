/*
 * Lists the wars of the current group, reading Models.group.groupID when the action is built; each
 * entry judges victory against that same live group ID.
 */
using UnityEngine;
using System;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class GetGroupWars : AbstractAction<GetGroupWars.Result>
    {
        public GetGroupWars() : base("getGroupWars", HttpMethod.Get)
        {
            AddField("groupID", Models.group.groupID);
        }

        public class Result : AResult
        {
            public GroupWarEntry[] groupWars;
        }

        public class GroupWarEntry
        {
            public int warID;
            public DateTime dtStart;
            public DateTime? dtEnd;
            public int winner;
            public GroupProfile opponent;
            public int points;
            public int opponentPoints;

            public bool IsVictory()
            {
                return this.winner == Models.group.groupID;
            }

            public bool IsTrivial()
            {
                // Only a finished war with zero points on both sides is trivial; a running war at
                // 0:0 is not.
                return this.dtEnd != null && this.points == 0 && this.opponentPoints == 0;
            }

            public bool IsActive()
            {
                return !this.dtEnd.HasValue;
            }
        }
    }
}
