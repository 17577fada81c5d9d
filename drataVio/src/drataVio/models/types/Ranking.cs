/*
 * Defines the eight leaderboard kinds as singletons, each with a type string and flags for group,
 * hall-of-fame and happening boards, and parses strings back to those same instances. Static
 * helpers map a leaderboard position to the coin reward from Models.con.game for each reward kind,
 * and to a position icon from ResourceHolder, with separate values for places one to three and a
 * shared value for every other position.
 */
using System;
using Constants = drataVio.models.Constants;
using scene;
using UnityEngine;

namespace drataVio.models.types
{
    public sealed class Ranking
    {
        /// <summary>
        /// Used both as the ToString output and as the key FromString matches on.
        /// </summary>
        public string typeString { get; private set; }
        public bool isGroup { get; private set; }
        public bool isHof { get; private set; }
        public bool isHappening { get; private set; }

        #region Ranking types

        public static readonly Ranking Battle = new Ranking { typeString = "battle" };
        public static readonly Ranking Challenge = new Ranking { typeString = "challenge" };
        public static readonly Ranking Town = new Ranking { typeString = "town" };
        public static readonly Ranking Group = new Ranking { typeString = "group", isGroup = true };
        public static readonly Ranking Hof = new Ranking { typeString = "hof", isHof = true };
        public static readonly Ranking HofGroups = new Ranking { typeString = "groupHof", isGroup = true, isHof = true };
        /// <summary>
        /// isGroup is set to false explicitly here, which matches the default.
        /// </summary>
        public static readonly Ranking Happening = new Ranking { typeString = "happening", isGroup = false, isHappening = true };
        public static readonly Ranking GroupHappening = new Ranking { typeString = "groupHappening", isGroup = true, isHappening = true };

        #endregion

        /// <summary>
        /// The private constructor means only the static instances below exist, so rankings can be
        /// compared by reference.
        /// </summary>
        private Ranking() { }

        public override string ToString()
        {
            return typeString;
        }

        /// <summary>
        /// Returns the shared instance for a known string, for example "groupHof" gives HofGroups;
        /// any other string throws InvalidOperationException.
        /// </summary>
        public static Ranking FromString(string typeString)
        {
            if (typeString == Battle.typeString) return Battle;
            if (typeString == Challenge.typeString) return Challenge;
            if (typeString == Town.typeString) return Town;
            if (typeString == Group.typeString) return Group;
            if (typeString == Hof.typeString) return Hof;
            if (typeString == HofGroups.typeString) return HofGroups;
            if (typeString == Happening.typeString) return Happening;
            if (typeString == GroupHappening.typeString) return GroupHappening;

            throw new InvalidOperationException("typeString = " + typeString);
        }

        /// <summary>
        /// Places 1 to 3 have their own amounts; any other value, including 0, negative numbers and
        /// places beyond ten, gets the top-ten amount.
        /// </summary>
        public static int GetHofReward(int position)
        {
            if (position == 1) return Models.con.game.hofUsersCoinsFirst;
            if (position == 2) return Models.con.game.hofUsersCoinsSecond;
            if (position == 3) return Models.con.game.hofUsersCoinsThird;
            return Models.con.game.hofUsersCoinsTopTen;
        }

        public static int GetGroupHofReward(int position)
        {
            if (position == 1) return Models.con.game.hofGroupsCoinsFirst;
            if (position == 2) return Models.con.game.hofGroupsCoinsSecond;
            if (position == 3) return Models.con.game.hofGroupsCoinsThird;
            return Models.con.game.hofGroupsCoinsTopTen;
        }

        public static int GetHappeningReward(int position)
        {
            if (position == 1) return Models.con.game.happeningCoinsFirst;
            if (position == 2) return Models.con.game.happeningCoinsSecond;
            if (position == 3) return Models.con.game.happeningCoinsThird;
            return Models.con.game.happeningCoinsTopTen;
        }

        public static int GetGroupHappeningReward(int position)
        {
            if (position == 1) return Models.con.game.groupHappeningCoinsFirst;
            if (position == 2) return Models.con.game.groupHappeningCoinsSecond;
            if (position == 3) return Models.con.game.groupHappeningCoinsThird;
            return Models.con.game.groupHappeningCoinsTopTen;
        }

        /// <summary>
        /// Places 1 to 3 use icons 0 to 2; every other position uses icon 3.
        /// </summary>
        public static Sprite GetPositionSprite(int position)
        {
            if (position == 1) return ResourceHolder.positionIconsNamed[0];
            if (position == 2) return ResourceHolder.positionIconsNamed[1];
            if (position == 3) return ResourceHolder.positionIconsNamed[2];
            return ResourceHolder.positionIconsNamed[3];
        }
    }
}
