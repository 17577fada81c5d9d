/*
 * Each public method formats its arguments into one "[Firebase]" console line through Log. Nothing
 * is sent, queued or kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.models;

namespace drataVio.core
{
    // Analytics events; no analytics service is linked, so each event is one log line.
    public static class FirebaseHelper
    {
        /// <summary>
        /// Arguments follow the name, separated by commas, e.g. Log("coins", 40) prints "[Firebase]
        /// coins 40".
        /// </summary>
        private static void Log(string name, params object[] args)
        {
            UnityEngine.Debug.Log("[Firebase] " + name + (args.Length == 0 ? "" : " " + string.Join(", ", args)));
        }

        public static void Init(User user)
        {
            // A null user is logged as userID=0 instead of throwing.
            Log("init", "userID=" + (user == null ? 0 : user.userID));
        }

        public static void FireSpendVirtualCurrency(string currency, int amount, string category, string item, Dictionary<string, string> extra = null)
        {
            // extra becomes key=value pairs separated by spaces, or an empty string when it is
            // null, e.g. {slot:2} gives "slot=2".
            var more = extra == null ? "" : string.Join(" ", extra.Select(v => v.Key + "=" + v.Value));
            // The currency is the caller's first argument here, while FacebookHelper fixes it per
            // method as "coin" or "money".
            Log("spend_virtual_currency", currency, amount, category, item, more);
        }

        public static void FireEarnVirtualCurrency(int amount, string category, string item)
        {
            Log("earn_virtual_currency", amount, category, item);
        }

        public static void FireJoinGroup(int groupID) { Log("join_group", groupID); }

        public static void FireUnlockAchievement(int acvID) { Log("unlock_achievement", acvID); }

        public static void FireLevelUp(int rank) { Log("level_up", rank); }

        public static void FireFirstInAppPurchase() { Log("first_in_app_purchase"); }

        public static void FirePaidCent(int paidCent) { Log("paid_cent", paidCent); }

        public static void FireMainLevel2() { Log("main_level_2"); }

        public static void FireCoins(int coins) { Log("coins", coins); }

        public static void FireQuestsReady(int count) { Log("quests_ready", count); }

        public static void FireSignUp(string method) { Log("sign_up", method); }

        public static void FireTutorialBegin() { Log("tutorial_begin"); }

        public static void FireTutorialComplete() { Log("tutorial_complete"); }

        public static void FireRewardedAdView(global::core.ads.VideoReward.Type type) { Log("rewarded_ad_view", type); }
    }
}
