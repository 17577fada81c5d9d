/*
 * Forwards selected server events, and changes to the user model, to the Firebase and Facebook
 * helpers. Init subscribes all handlers, and each call adds another set of subscriptions. The two
 * static fields hold the values last reported, so a user change reports coins or the ready-quest
 * count only when they differ from it.
 */
using drataVio.models;
using drataVio.core.serverEvent;
using System.Linq;

namespace drataVio.core
{
    public static class TrackingEvents
    {
        /// <summary>
        /// Start at -1 so the first user change reports both values, unless a value is itself -1.
        /// </summary>
        private static int _lastReportedCoins = -1;
        private static int _lastReportedQuestsReadyCount = -1;

        public static void Init()
        {
            FreeCoinEarnEvent.On += OnFreeCoinEarnEvent;
            PaymentCoinEarnEvent.On += OnPaymentCoinEarnEvent;
            GroupJoinedEvent.On += OnGroupJoinedEvent;
            AchievementEvent.On += OnAchievementEvent;
            RankUpEvent.On += OnRankUpEvent;
            PaidCentEvent.On += OnPaidCentEvent;
            MainLevelEvent.On += OnMainLevelEvent;
            
            ChangeEventSource<User>.Changed += OnUserChanged;
        }
        
        private static void OnFreeCoinEarnEvent(FreeCoinEarnEvent e)
        {
            FirebaseHelper.FireEarnVirtualCurrency(e.coin, "free", e.clazz);
            FacebookHelper.FireEarnVirtualCurrencyCoin(e.coin, "free", e.clazz);
        }

        private static void OnPaymentCoinEarnEvent(PaymentCoinEarnEvent e)
        {
            FirebaseHelper.FireEarnVirtualCurrency(e.coin, "payment", e.productID);
            FacebookHelper.FireEarnVirtualCurrencyCoin(e.coin, "payment", e.productID);
        }

        /// <summary>
        /// The group ID comes from Models.group, not from the event.
        /// </summary>
        private static void OnGroupJoinedEvent(GroupJoinedEvent e)
        {
            FirebaseHelper.FireJoinGroup(Models.group.groupID);
            FacebookHelper.FireJoinGroup(Models.group.groupID);
        }
        
        private static void OnAchievementEvent(AchievementEvent e)
        {
            FirebaseHelper.FireUnlockAchievement(e.achievement.acvID);
            FacebookHelper.FireUnlockAchievement(e.achievement.acvID);
        }

        private static void OnRankUpEvent(RankUpEvent e)
        {
            FirebaseHelper.FireLevelUp(e.newRank);
            FacebookHelper.FireLevelUp(e.newRank);
        }

        /// <summary>
        /// From 0 to 499 paid cents, both the first-purchase and the paid-cent events fire; from
        /// 499 to 999, only the paid-cent event fires.
        /// </summary>
        private static void OnPaidCentEvent(PaidCentEvent e)
        {
            if (e.previousPaidCent == 0 && e.paidCent > 0)
                FirebaseHelper.FireFirstInAppPurchase();
            FirebaseHelper.FirePaidCent(e.paidCent);
        }

        private static void OnMainLevelEvent(MainLevelEvent e)
        {
            // Only reaching level 2 is reported.
            if (e.level == 2)
                FirebaseHelper.FireMainLevel2();
        }

        private static void OnUserChanged()
        {
            if (Models.user.coin != _lastReportedCoins)
            {
                FirebaseHelper.FireCoins(Models.user.coin);
                _lastReportedCoins = Models.user.coin;
            }

            // Counts the quests marked completed; the count is reported whenever it changes,
            // including when it drops.
            int readyQuestCount = Models.user.quests.Count(e => e.completed);
            if (readyQuestCount != _lastReportedQuestsReadyCount)
            {
                FirebaseHelper.FireQuestsReady(readyQuestCount);
                _lastReportedQuestsReadyCount = readyQuestCount;
            }
        }
    }
}
