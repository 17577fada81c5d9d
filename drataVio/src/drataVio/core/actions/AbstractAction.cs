/*
 * Holds what every request action shares: a table from the type names used in serialized data to
 * model, payment and server event types, a serialization binder built once from that table, and a
 * static end-of-action event. AbstractAction<T> builds on this base. It either reuses the shared
 * binder or merges the table into its own mappings, and it calls SendEndEvent after it has applied
 * a reply.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.payment;
using drataVio.models.profiles;
using models.types;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace drataVio.core.actions
{
    /// <summary>
    /// Non-generic base, so the mapping table, the binder and OnEndAction exist once for all
    /// actions; static members declared in a generic class would exist once per type argument.
    /// </summary>
    public abstract class AbstractAction
    {
        /// <summary>
        /// Keys are matched exactly as written, so "groupWarAssignmentFailed" maps to
        /// GroupWarAssignmentFailedEvent without an Event suffix. A duplicate key makes the
        /// collection initializer throw, which fails the static initialization of AbstractAction.
        /// Actions with extra mappings copy these entries over their own, so a key listed here
        /// always wins over an added one with the same name.
        /// </summary>
        public static readonly Dictionary<string, Type> DEFAULT_MAPPINGS = new Dictionary<string, Type>
        {
            { "user", typeof(UserProfile) },
            { "userProfile", typeof(UserProfileable) },
            { "group", typeof(GroupProfile) },
            { "npc", typeof(NpcProfile) },
            { "admin", typeof(AdminProfile) },

            { "paymentProduct", typeof(PaymentProductModel) },
            { "paymentProductCollection", typeof(PaymentProductCollectionModel) },
            { "paymentProductWithBags", typeof(PaymentProductWithBagsModel) },
            { "paymentOffer", typeof(Payment.Offer) },
            { "paymentProductOffer", typeof(Payment.ProductOffer) },
            { "paymentHolidayOffer", typeof(Payment.HolidayOffer) },
            { "paymentVideoOffer", typeof(Payment.VideoOffer)},

            { "clearMapEvent", typeof(ClearMapEvent) },
            { "groupWarEndEvent", typeof(GroupWarEndEvent) },
            { "achievementEvent", typeof(AchievementEvent) },
            { "rankUpEvent", typeof(RankUpEvent) },
            { "questEvent", typeof(QuestEvent) },
            { "questDailyEvent", typeof(QuestDailyEvent) },
            { "battleStartEvent", typeof(BattleStartEvent) },
            { "battleReportEvent", typeof(BattleReportEvent) },
            { "hasBeenAttackedEvent", typeof(HasBeenAttackedEvent) },
            { "groupJoinedEvent", typeof(GroupJoinedEvent) },
            { "deleteGroupEvent", typeof(DeleteGroupEvent) },
            { "dismissedFromGroupEvent", typeof(DismissedFromGroupEvent) },
            { "transportRazziaEvent", typeof(TransportRazziaEvent) },
            { "transportPatrolEvent", typeof(TransportPatrolEvent) },
            { "unlockUnitEvent", typeof(UnlockUnitEvent)},
            { "groupRankChangedEvent", typeof(GroupRankChangedEvent)},
            { "easterTokenEvent", typeof(EasterTokenEvent)},
            { "easterRewardEvent", typeof(EasterRewardEvent)},
            { "xmasTokenEvent", typeof(XmasTokenEvent)},
            { "xmasRewardEvent", typeof(XmasRewardEvent)},
            { "halloweenTokenEvent", typeof(HalloweenTokenEvent)},
            { "halloweenRewardEvent", typeof(HalloweenRewardEvent)},
            { "chatMessageEvent", typeof(ChatMessageEvent) },
            { "modelsEvent", typeof(ModelsEvent) },
            { "userHofEvent", typeof(UserHofEvent) },
            { "groupHofEvent", typeof(GroupHofEvent) },
            { "happeningStartEvent", typeof(HappeningStartEvent) },
            { "happeningEndEvent", typeof(HappeningEndEvent) },
            { "happeningWinEvent", typeof(HappeningWinEvent) },
            { "groupHappeningStartEvent", typeof(GroupHappeningStartEvent) },
            { "groupHappeningEndEvent", typeof(GroupHappeningEndEvent) },
            { "groupHappeningWinEvent", typeof(GroupHappeningWinEvent) },
            { "durationItemExpiredEvent", typeof(DurationItemExpiredEvent) },
            { "soldDecorationWareEvent", typeof(SoldDecorationWareEvent) },
            { "challengeRankUpEvent", typeof(ChallengeRankUpEvent) },
            { "unlockChallengeEvent", typeof(UnlockChallengeEvent) },
            { "outpostRobberyEvent", typeof(OutpostRobberyEvent) },
            { "outpostRobbedEvent", typeof(OutpostRobbedEvent) },
            { "transportBlockEvent", typeof(TransportBlockEvent) },
            { "freeCoinEarnEvent", typeof(FreeCoinEarnEvent) },
            { "paymentCoinEarnEvent", typeof(PaymentCoinEarnEvent) },
            { "askForReviewEvent", typeof(AskForReviewEvent) },
            { "partnerPixelEvent", typeof(PartnerPixelEvent)},
            { "groupWarAssignmentFailed", typeof(GroupWarAssignmentFailedEvent)},
            { "requestIfaEvent", typeof(RequestIfaEvent)},
            { "requestCampaignTokenEvent", typeof(RequestCampaignTokenEvent)},
            { "newFacebookFriendEvent", typeof(NewFacebookFriendEvent)},
            { "paidCentEvent", typeof(PaidCentEvent)},
            { "mainLevelEvent", typeof(MainLevelEvent)},
            { "requestStoreReferrerEvent", typeof(RequestStoreReferrerEvent)}
        };

        /// <summary>
        /// Shared by every action constructed without additional mappings, so those actions never
        /// allocate a binder of their own.
        /// </summary>
        protected static readonly SerializationBinder DEFAULT_BINDER = new Binder(DEFAULT_MAPPINGS);

        /// <summary>
        /// Static, so a handler hears the end of every action of every type.
        /// AbstractAction&lt;T&gt; raises it after success and error replies, but not after HTTP or
        /// JSON errors.
        /// </summary>
        public static event Action OnEndAction;

        protected void SendEndEvent()
        {
            // The null check avoids a NullReferenceException when no handler is subscribed.
            if (OnEndAction != null)
            {
                OnEndAction();
            }
        }
    }
}
