/*
 * Keeps the Facebook call surface for the rest of the game while doing no network work. Init and
 * OnResume do nothing, and the two requests return promises that are already rejected. Every Fire
 * method and LoadProfileImage write one console line through Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.core
{
    // Facebook sign-in, profile pictures and app events. The player is never logged in to Facebook here,
    // so token and currency requests are rejected and events are only logged.
    public static class FacebookHelper
    {
        /// <summary>
        /// Builds "[Facebook] name", then the arguments joined with commas, e.g. Log("level_up", 5)
        /// prints "[Facebook] level_up 5".
        /// </summary>
        private static void Log(string name, params object[] args)
        {
            UnityEngine.Debug.Log("[Facebook] " + name + (args.Length == 0 ? "" : " " + string.Join(", ", args)));
        }

        public static void Init()
        {
        }

        public static void OnResume()
        {
        }

        public static IPromise<string> GetAccessToken()
        {
            // Callers get the failure through the promise's Catch, not as an exception thrown
            // here.
            return Promise<string>.Rejected(new InvalidOperationException("not logged in to Facebook"));
        }

        public static IPromise<string> GetCurrency()
        {
            return Promise<string>.Rejected(new InvalidOperationException("not logged in to Facebook"));
        }

        public static void LoadProfileImage(string portalUserID, Image target, Vector2Int size)
        {
            // Only a log line is written; the target image is not touched.
            Log("no profile picture for " + portalUserID);
        }

        public static void FireTutorialBegin() { Log("tutorial_begin"); }

        public static void FireTutorialComplete() { Log("tutorial_complete"); }

        public static void FireEarnVirtualCurrencyCoin(int amount, string category, string item)
        {
            Log("earn_virtual_currency", "coin", amount, category, item);
        }

        public static void FireSpendVirtualCurrencyCoin(int amount, string category, string item, Dictionary<string, object> extra = null)
        {
            // extra defaults to null, which Format turns into an empty last argument.
            Log("spend_virtual_currency", "coin", amount, category, item, Format(extra));
        }

        public static void FireSpendVirtualCurrencyMoney(int amount, string category, string item, Dictionary<string, object> extra)
        {
            Log("spend_virtual_currency", "money", amount, category, item, Format(extra));
        }

        public static void FireJoinGroup(int groupID) { Log("join_group", groupID); }

        public static void FireUnlockAchievement(int acvID) { Log("unlock_achievement", acvID); }

        public static void FireLevelUp(int rank) { Log("level_up", rank); }

        public static void FireRewardedAdView(global::core.ads.VideoReward.Type type) { Log("rewarded_ad_view", type); }

        public static void FirePurchase(float price, string currency, string productID)
        {
            Log("purchase", price, currency, productID);
        }

        private static string Format(Dictionary<string, object> extra)
        {
            // Pairs become key=value joined by spaces, e.g. {a:1, b:2} gives "a=1 b=2", and null
            // gives an empty string.
            return extra == null ? "" : string.Join(" ", extra.Select(v => v.Key + "=" + v.Value));
        }
    }
}
