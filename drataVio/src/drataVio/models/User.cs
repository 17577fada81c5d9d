/*
 * Holds the signed-in player's state as plain fields filled from data, and derives profile and
 * helper values from it and from the shared Models.group, Models.town, Models.con and Models.user.
 * The IUserProfileable members are read-only views computed on each get, and their setters throw
 * NotSupportedException. Quest helpers find the tracked quest through trackedQuestID and, for
 * client-side objectives, start AddQuestProgress actions. The nested types carry per-event
 * counters, achievement and quest progress, and the daily reward timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;
using drataVio.models.types;
using models.types;
using UnityEngine;
using Constants = drataVio.models.Constants;
using Log = drataVio.models.types.Log;

namespace drataVio.models
{
    public sealed class User : ChangeEventSource<User>, IUserProfileable
    {
        public sealed class EasterEvent
        {
            public const string EGGS_NAME = "easterEggs";

            public int eggs;
            public int eggsNeeded;
        }

        public sealed class XmasEvent
        {
            public const string STARS_NAME = "xmasStars";

            public int stars;
            public int starsNeeded;
        }

        /// <summary>
        /// Pairs a reward with whether the user already has it; the Halloween event keeps one array
        /// of these per collectible kind.
        /// </summary>
        public sealed class UniqueReward
        {
            public Reward reward;
            public bool alreadyOwned;
        }

        public sealed class HalloweenEvent
        {
            public const string BAT_NAME = "halloweenBat";
            public const string PUMPKIN_NAME = "halloweenPumpkin";
            public const string SPIDER_NAME = "halloweenSpider";

            public int bats;
            public int batsNeeded;
            public int pumpkins;
            public int pumpkinsNeeded;
            public int spiders;
            public int spidersNeeded;

            public UniqueReward[] batsTopRewards;
            public UniqueReward[] pumpkinsTopRewards;
            public UniqueReward[] spidersTopRewards;
        }

        public sealed class UserAchievement : Achievement
        {
            public int progress;
            public DateTime? dtDone;
        }

        public sealed class UserDailyReward
        {
            public int offset;
            public int index;
            public DateTime dtNext;

            /// <summary>
            /// Computed from server time on each read and left out of JSON; becomes true as soon as
            /// ServerNow passes dtNext.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public bool available => App.ServerNow > dtNext;

            /// <summary>
            /// Time left until dtNext, formatted by Utilities.FormatTime; also excluded from JSON.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public string countdown => core.Utilities.FormatTime(dtNext.Subtract(App.ServerNow));
        }

        public sealed class UserQuest : Quest
        {
            public DateTime? dtEnd;
            public bool isNew;
            public QuestObjective[] objectives;

            /// <summary>
            /// True only when every objective has reached its required count; an empty objectives
            /// array also yields true.
            /// </summary>
            public bool completed => objectives.All(x => x.completed);
            
            public sealed class QuestObjective
            {
                public int objectiveID;
                public string clientType;

                public float progress;
                public int required;

                /// <summary>
                /// Progress is a float compared with an int, so 2.5 of 3 is still incomplete while
                /// 3.0 of 3 is complete.
                /// </summary>
                public bool completed => progress >= required;
                
                /// <summary>
                /// Localized text keyed by objective id, with required and progress inserted as N0
                /// strings, so a progress of 1234.6 is shown rounded with no decimals.
                /// </summary>
                public string description => Models.i18n.Get($"questObjective.{objectiveID}",
                    "required", $"{required:N0}",
                    "progress", $"{progress:N0}");

                /// <summary>
                /// Matches by comparing the stored clientType string with the objective's name.
                /// </summary>
                public bool IsClientType(ClientObjective obj)
                {
                    return clientType == obj.name;
                }

                public class ClientObjective
                {
                    public string name { get; private set; }

                    /// <summary>
                    /// The name has a private setter, so named objectives like this one can only be
                    /// created inside this class.
                    /// </summary>
                    public static ClientObjective TEXAS = new ClientObjective { name = "texas" };
                }
            }

            /// <summary>
            /// Compares against the tracked id of the shared Models.user.
            /// </summary>
            public bool IsTracked() => questID == Models.user.trackedQuestID;

            public float GetProgress()
            {
                // Counts finished objectives rather than partial progress: 2 of 4 finished gives
                // 0.5, whatever progress the other two have.
                return objectives.Count(x => x.completed) / (float)objectives.Length;
            }

            public bool HasOpenClientObjective(QuestObjective.ClientObjective obj)
            {
                // True if some unfinished objective has the given client type;
                // HandleClientQuestProgress uses this to decide whether to report progress.
                return objectives.Any(x => !x.completed && x.IsClientType(obj));
            }

            /// <summary>
            /// Returns the first unfinished objective in array order; First throws
            /// InvalidOperationException once all are complete, so callers should check completed
            /// first.
            /// </summary>
            public QuestObjective GetNextObjective() => objectives.First(e => !e.completed);
        }

        public const int MIN_USERNAME_LENGTH = 3;
        public const int MAX_USERNAME_LENGTH = 31;
        public const int MIN_EMAIL_LENGTH = 5;
        public const int MAX_EMAIL_LENGTH = 63;

        public override Models.Types type => Models.Types.user;

        public string name { get; set; }
        public string image { get; set; }
        public int rankPoints;
        public string email;
        public int coin;
        public int partnerID;
        public bool hasEmail;
        public bool hasFacebook;
        public bool needsVerification;
        public bool mustAcceptTerms;
        public int numUnreadMessages;
        public int numUnreadAchievements;
        public int numUnreadQuests;
        public int numUnreadNews;
        public int numUnreadBattles;
        public int numFriendsPending;
        public Dictionary<int, UserAchievement> achievements;
        public UserDailyReward dailyReward;
        public Inventory inventory;
        public UserQuest[] quests;
        public int trackedQuestID;
        public Dictionary<string, bool> premiumItems;
        public Dictionary<string, DateTime> durationItems;
        public Dictionary<string, bool> skinItems;
        public Dictionary<string, int> boosterItems;
        public Dictionary<string, bool> settings;
        public List<string> tutorial;
        public Dictionary<int, bool> avatarItems;
        public Dictionary<int, bool> bikeItems;
        public int changeOpponentToken;
        public int rewardedVideoToken;
        public EasterEvent easterEvent;
        public XmasEvent xmasEvent;
        public HalloweenEvent halloweenEvent;
        public Dictionary<int, bool> townDecorationInventory;
        public bool hasPlayAccount;
        public bool bannedFromChat;
        public int challengeLevel;
        public int challengeRank;
        public int challengeRankPoints;
        public string currency;
        public bool hasActivePin;

        /// <summary>
        /// Defaults to warn unless the incoming data sets another level.
        /// </summary>
        public Log.LogLevel logLevel = Log.LogLevel.warn;

        /// <summary>
        /// Visitor double dispatch: the view's Visit overload for User handles this model.
        /// </summary>
        public void Accept(IProfileView view)
        {
            view.Visit(this);
        }

        public int userID { get; set; }
        public int rank { get; set; }

        #region IUserProfileable

        public IGroupProfile group
        {
            // Null when the user has no group, otherwise the shared group model.
            get => hasGroup ? Models.group as IGroupProfile : null;
            set => throw new NotSupportedException();
        }

        public int groupRank
        {
            // Reads this user's own entry in the group member map by userID; 0 when there is no
            // group.
            get => hasGroup ? Models.group.members[userID].groupRank : 0;
            set => throw new NotSupportedException();
        } // <- IUserProfileable
        
        public Achievement[] latestAchievements
        {
            get
            {
                // Up to three completed achievements, most recently completed first; achievements
                // without dtDone are skipped.
                return achievements.Values
                    .Where(x => x.dtDone != null) // <- done
                    .OrderByDescending(x => x.dtDone) // <- recently done
                    .Take(3) // <-- limit
                    .Cast<Achievement>()
                    .ToArray();
            }
            set => throw new NotSupportedException();
        } // <- IUserProfileable
        public UserProfile.FriendStatus friendStatus
        {
            // The own user is never a friend of itself, so this is fixed at none.
            get => UserProfile.FriendStatus.none;
            set => throw new NotSupportedException();
        }
        public int iteration { get; set; }
        public string bike { get; set; }
        public int[] townDecorations
        {
            get
            {
                // Ids of decorations whose inventory flag is true.
                return townDecorationInventory
                    .Where(e => e.Value)
                    .Select(e => e.Key)
                    .ToArray();
            }
            set => throw new NotSupportedException();
        }
        public string[] builtBuildings
        {
            get
            {
                // Keys of town buildings built to at least level 1.
                return Models.town.buildings
                    .Where(e => e.Value.level > 0)
                    .Select(e => e.Key)
                    .ToArray();
            }
            set => throw new NotSupportedException();
        }
        public Dictionary<string, DateTime> townVisits
        {
            get
            {
                // Returns a new empty dictionary on each read.
                return new Dictionary<string, DateTime>();
            }
            set => throw new NotSupportedException();
        }

        #endregion

        #region Helpers
        public int groupID
        {
            get => Models.group.groupID;
            set => throw new NotSupportedException();
        }
        
        public string groupImage
        {
            // Falls back to an empty string when the group has no image.
            get => Models.group.image ?? "";
            set => throw new NotSupportedException();
        }
        
        /// <summary>
        /// A groupID above zero means the user is in a group; the group, groupRank and groupImage
        /// getters depend on this.
        /// </summary>
        public bool hasGroup => Models.group.groupID > 0;

        public string currentSkin
        {
            get
            {
                // Returns the first skin flagged true in dictionary enumeration order, or
                // "default" when none is active.
                foreach (KeyValuePair<string, bool> v in skinItems)
                {
                    if (v.Value)
                        return v.Key;
                }
                return "default";
            }
        }

        public int rankProgress
        {
            get
            {
                // Percent progress inside the current rank band. With ranks [100, 250, 500], rank
                // 1 and 175 points: lo = 100, range = 150, min(75, 150) / 150 * 100 = 50. Points
                // past the band cap at 100, and a rank beyond the table returns 100.
                int[] v = Models.con.ranks;
                if (rank >= v.Length)
                    return 100;
                double lo = rank == 0 ? 0 : v[rank - 1];
                double range = v[rank] - lo;
                return (int)(Math.Min(rankPoints - lo, range) / range * 100);
            }
        }
        #endregion

        #region Quests

        public bool HasTrackedQuest()
        {
            // Checks only that quests exist and an id is set, not that a quest with that id is
            // present.
            return quests.Length != 0 && trackedQuestID > 0;
        }

        public UserQuest GetTrackedQuest()
        {
            // Null when nothing is tracked; First throws InvalidOperationException if
            // trackedQuestID matches no quest in the array.
            if (quests.Length == 0 || trackedQuestID == 0) {
                return null;
            }
            return quests.First(x => x.questID == trackedQuestID);
        }

        public int GetCompletedQuestsCount()
        {
            return quests.Count(x => x.completed);
        }

        public void HandleClientQuestProgress(UserQuest.QuestObjective.ClientObjective obj)
        {
            // Starts one AddQuestProgress per quest with an open objective of this type, so two
            // matching quests run the action twice.
            foreach (var quest in quests)
                if (quest.HasOpenClientObjective(obj))
                    new AddQuestProgress(obj).Run();
        }
        #endregion

        /// <summary>
        /// Joining and creating a group have the same requirement: a church of level 1 or more.
        /// </summary>
        public bool CanJoinGroup() => Models.town.buildings["church"].level > 0;

        public bool CanCreateGroup() => Models.town.buildings["church"].level > 0;

        public double GetSalesBoostFactor()
        {
            // Only the key's presence is checked; the stored DateTime is not compared with the
            // current time here.
            if (!durationItems.ContainsKey("salesBoost"))
                return 1d;

            return Models.con.game.salesBoostFactor;
        }

        public double GetTransportSpeedFactor()
        {
            if (!durationItems.ContainsKey("transportSpeed"))
                return 1d;

            return Models.con.game.transportSpeedFactor;
        }

        /// <summary>
        /// Takes the first active avatar item whose config slot is avatar and returns its sex;
        /// First throws if no such item is active.
        /// </summary>
        public AvatarItem.Sex GetCurrentSex()
            => avatarItems
                .Where(e => e.Value)
                .Select(e => Models.con.avatarItems[e.Key])
                .First(v => v.slot == Slot.avatar)
                .sex;
    }
}
