/*
 * Group profile state: identity, members keyed by int, applicants, achievements, war statistics
 * and any group war registration or active war. Raises change events as a ChangeEventSource and
 * answers visitor-style views through Accept. The signed-in user's permissions are a Rights bit
 * set tested by HasUserRight, which both group war permission checks use. GroupWar derives its end
 * time from Models.con.game.groupWarMaxDuration, and each war sector reports an active battle only
 * while its end time lies ahead and Models.map lists a battle for its ID.
 */
using Newtonsoft.Json;
using drataVio.models.profiles;
using drataVio.models.farm;
using drataVio.models.territory;
using drataVio.models.types;
using System;
using System.Collections.Generic;
using drataVio.core;

namespace drataVio.models
{
    public class Group : ChangeEventSource<Group>, IGroupProfileable, IGroupProfile, IProfile
    {

        public override Models.Types type { get { return Models.Types.group; } }

        /// <summary>
        /// The cast selects the view's IGroupProfile overload of Visit, so the view treats this
        /// object as a group profile.
        /// </summary>
        public void Accept(IProfileView view)
        {
            view.Visit((IGroupProfile)this);
        }

        public const int MAX_MEMBERS = 20;
        public const int MIN_NAME_LENGTH = 3;
        public const int MAX_NAME_LENGTH = 31;
        public const int MIN_TAG_LENGTH = 2;
        public const int MAX_TAG_LENGTH = 4;
        public const int MAX_MOTD_LENGTH = 100;
        public const int MAX_PROFILE_LENGTH = 250;

        /// <summary>
        /// Single-bit flags that can be combined; for example WRITE_MAIL | EDIT_GROUP has the value
        /// 5.
        /// </summary>
        [Flags]
        public enum Rights
        {
            NONE = 0,
            WRITE_MAIL = 1 << 0,
            QUEUE_WAR = 1 << 1,
            EDIT_GROUP = 1 << 2,
            EDIT_MEMBER = 1 << 3,
            DELETE_GROUP = 1 << 4
        };

        public string name { get; set; }
        public string image { get; set; }
        public int groupID { get; set; }
        public string tag { get; set; }
        public string bossName { get; set; }
        public int numMembers { get; set; }
        public int rankPoints { get; set; }
        public int level;
        public Dictionary<int, Member> members { get; set; }
        public string profileText { get; set; }
        public string motd { get; set; }
        public bool applying { get; set; }
        public bool searching { get; set; }
        public Achievement[] achievements { get; set; }
        public int groupWarsTotal { get; set; }
        public int groupWarsWon { get; set; }
        public int happeningWins { get; set; }
        public Applicant[] applicants;
        public int numUnreadApplications;

        public GroupWarRegistration groupWarRegistration;
        public GroupWar groupWar;
        public Rights userRights;

        /// <summary>
        /// True only when every bit of right is set. With userRights 3 (WRITE_MAIL | QUEUE_WAR),
        /// QUEUE_WAR gives true and WRITE_MAIL | EDIT_GROUP gives false. NONE always gives true.
        /// </summary>
        public bool HasUserRight(Rights right)
        {
            return ((userRights & right) == right);
        }

        /// <summary>
        /// Compares numMembers, not the size of members, with the three-member minimum.
        /// </summary>
        public bool IsGroupReadyForGroupWar()
        {
            return numMembers >= GroupWar.MIN_MEMBERS;
        }

        public bool CanMyUserRegisterForGroupWar()
        {
            return HasUserRight(Rights.QUEUE_WAR);
        }

        public bool CanMyUserUnregisterFromGroupWar()
        {
            return HasUserRight(Rights.QUEUE_WAR);
        }

        public class MemberStats
        {
            public DateTime? lastOnline;
            public int numWars;
            public int numSectors;
            public int numBest;
            public int numDangerous;
            public int numActive;
            public int offensiveUnits;
            public int defensiveUnits;
        }

        public class Member : UserProfile
        {
            /// <summary>
            /// groupRank comes from UserProfile; any rank other than 1 or 2 is neither boss nor
            /// vice.
            /// </summary>
            public bool boss { get { return groupRank == 1; } } // chief has rank number 1
            public bool vice { get { return groupRank == 2; } } // vice has rank number 2
            public bool online;
            public bool applicant;
            public DateTime? dtJoin;
            public MemberStats stats;
        }

        public sealed class Applicant : UserProfile
        {
            public string message;
        }

        public class GroupWarRegistration
        {
            public IUserProfile member;
            public DateTime dt;
        }

        public class GroupWar
        {
            public const int MIN_MEMBERS = 3;

            public int warID;
            public DateTime dtStart;
            /// <summary>
            /// Recomputed on each read from the current groupWarMaxDuration in seconds; for example
            /// a start of 18:00 with 3600 gives 19:00.
            /// </summary>
            [JsonIgnore]
            public DateTime dtEnd { get { return dtStart + TimeSpan.FromSeconds(Models.con.game.groupWarMaxDuration); } }
            public IGroupProfile opponent;
            public int points;
            public int opponentPoints;
            public Sector[] sectors;

            public class Sector
            {
                public int sectorID;
                public IProfile owner;
                public string skin;
                public int points;
                public Dictionary<string, int> units;
                public Dictionary<string, int> positions;
                public DateTime? dtBattleEnd;
                public DateTime dtConquer;

                public bool IsBattleActive()
                {
                    // All three must hold: a battle end time is set, that time is still after
                    // server time, and Models.map lists a battle for this sector.
                    return dtBattleEnd.HasValue && dtBattleEnd.Value > App.ServerNow && Models.map.activeBattles.ContainsKey(sectorID);
                }

                public Map.ActiveBattle GetActiveBattle()
                {
                    if (!IsBattleActive()) { return null; }
                    else { return Models.map.activeBattles[sectorID]; }
                }
            }
        }
    }
}
