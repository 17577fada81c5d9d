/*
 * Queues player-facing notifications raised by server events and shows them one at a time.
 * Handlers subscribed in RegisterEvents wrap each event in a named TaggedAction and push it onto
 * one of two queues: fullscreen pages, or popups drawn inside showContainer. Show starts the chain
 * only when nothing is showing and no battle, intro, animated overlay or no-feedback fullscreen is
 * active. Next, usually reached through the next button, moves the chain on. TryDequeue runs the
 * oldest fullscreen entry when the fullscreen history is empty, else the oldest popup, and hides
 * this object once both queues are empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;
using prefabs.dailyReward;
using prefabs.group;
using prefabs.ui.overlay.animated;
using Newtonsoft.Json.Linq;
using scene.audio;
using UnityEngine;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;
using Boolean = System.Boolean;

namespace prefabs {
    public class FeedbackController : MonoBehaviour {
        /// <summary>
        /// One prefab per popup kind; the matching handler below instantiates it into showContainer
        /// through AddOrReplace.
        /// </summary>
        public UnderAttackFeedback underAttackFeedbackPrefab;
        public MessageFeedback messageFeedbackPrefab;
        public QuestFeedback questFeedbackPrefab;
        public QuestDailyFeedback questDailyFeedbackPrefab;
        public AchievementFeedback achievementFeedbackPrefab;
        public RankUpFeedback rankUpFeedbackPrefab;
        public TutorialFeedback tutorialFeedbackPrefab;
        public PatrolFeedback patrolFeedbackPrefab;
        public RazziaFeedback razziaFeedbackPrefab;
        public UnlockUnitFeedback unlockUnitFeedbackPrefab;
        public EasterTokenFeedback easterTokenFeedbackPrefab;
        public EasterRewardFeedback easterRewardFeedbackPrefab;
        public XmasTokenFeedback xmasTokenFeedbackPrefab;
        public XmasRewardFeedback xmasRewardFeedbackPrefab;
        public UserHofFeedback userHofFeedbackPrefab;
        public GroupHofFeedback groupHofFeedbackPrefab;
        public HappeningStartFeedback happeningStartFeedbackPrefab;
        public HappeningEndFeedback happeningEndFeedbackPrefab;
        public HappeningWinFeedback happeningWinFeedbackPrefab;
        public GroupHappeningStartFeedback groupHappeningStartFeedbackPrefab;
        public GroupHappeningEndFeedback groupHappeningEndFeedbackPrefab;
        public GroupHappeningWinFeedback groupHappeningWinFeedbackPrefab;
        public DurationItemExpiredFeedback durationItemExpiredFeedbackPrefab;
        public SoldDecorationWareFeedback soldDecorationWareFeedbackPrefab;
        public ChallengeRankUpFeedback challengeRankUpFeedbackPrefab;
        public UnlockChallengeFeedback unlockChallengeFeedbackPrefab;
        public OutpostRobberyFeedback outpostRobberyFeedbackPrefab;
        public OutpostRobbedFeedback outpostRobbedFeedbackPrefab;
        public TransportBlockFeedback transportBlockedFeedbackPrefab;
        public HalloweenTokenFeedback halloweenTokenFeedbackPrefab;
        public HalloweenRewardFeedback halloweenRewardFeedbackPrefab;
        public NewFacebookFriendFeedback newFacebookFriendFeedbackPrefab;
        public BattleReportFeedback battleReportFeedbackPrefab;
        /// <summary>
        /// Parent of the popup instance currently displayed; AddOrReplace clears it before adding
        /// each new one.
        /// </summary>
        public GameObject showContainer;

        /// <summary>
        /// Both queues are FIFO: entries are added with AddFirst and taken from Last in TryDequeue,
        /// so events A then B are shown A first.
        /// </summary>
        private readonly LinkedList<TaggedAction> _feedbackQueue = new LinkedList<TaggedAction>();
        /// <summary>
        /// Fullscreen entries take priority over popups, but only while the fullscreen history is
        /// empty.
        /// </summary>
        private readonly LinkedList<TaggedAction> _fullscreenQueue = new LinkedList<TaggedAction>();

        /// <summary>
        /// Set by the first successful dequeue and cleared only when TryDequeue finds both queues
        /// empty; Show refuses to start while it is set.
        /// </summary>
        private bool _isShowing;
        /// <summary>
        /// Name of the current entry, used only in log output; reset to an empty string when
        /// hiding.
        /// </summary>
        private String _showing;
        /// <summary>
        /// Counts tutorial steps queued since the last MaybeShowTutorial, which resets it.
        /// </summary>
        private int _stepsAdded;

        /// <summary>
        /// Queue entry: name labels it in logs and Dump, tag lets DiscardBattleReport find a battle
        /// report by battle ID, and action builds the view when the entry is dequeued.
        /// </summary>
        private sealed class TaggedAction {
            public readonly String name;
            public readonly int tag;
            public readonly Action action;

            /// <summary>
            /// Untagged entries get tag 0.
            /// </summary>
            public TaggedAction(String name, Action action) : this(name, 0, action) {
            }

            public TaggedAction(String name, int tag, Action action) {
                this.name = name;
                this.tag = tag;
                this.action = action;
            }
        }

        /// <summary>
        /// Each subscription adds a delegate, so calling this twice would make every event enqueue
        /// two entries. Handlers only enqueue and none of them calls Show, so queued entries appear
        /// on the next Show or Next call.
        /// </summary>
        public void RegisterEvents() {
            QuestEvent.On += OnQuestEvent;
            QuestDailyEvent.On += OnQuestDailyEvent;
            AchievementEvent.On += OnAchievementEvent;
            RankUpEvent.On += OnRankUpEvent;
            ClearMapEvent.On += OnClearMapEvent;
            GroupWarEndEvent.On += OnGroupWarEndEvent;
            BattleReportEvent.On += OnBattleReportEvent;
            BattleStartEvent.On += OnBattleStartEvent;
            HasBeenAttackedEvent.On += OnHasBeenAttackedEvent;
            GroupJoinedEvent.On += OnGroupJoinedEvent;
            DeleteGroupEvent.On += OnDeleteGroupEvent;
            DismissedFromGroupEvent.On += OnDismissedFromGroupEvent;
            TransportPatrolEvent.On += OnTransportPatrolEvent;
            TransportRazziaEvent.On += OnTransportRazziaEvent;
            UnlockUnitEvent.On += OnUnlockUnitEvent;
            GroupRankChangedEvent.On += OnGroupRankChangedEvent;
            EasterTokenEvent.On += OnEasterTokenEvent;
            EasterRewardEvent.On += OnEasterRewardEvent;
            XmasTokenEvent.On += OnXmasTokenEvent;
            XmasRewardEvent.On += OnXmasRewardEvent;
            UserHofEvent.On += OnUserHofEvent;
            GroupHofEvent.On += OnGroupHofEvent;
            HappeningStartEvent.On += OnHappeningStartEvent;
            HappeningEndEvent.On += OnHappeningEndEvent;
            HappeningWinEvent.On += OnHappeningWinEvent;
            GroupHappeningStartEvent.On += OnGroupHappeningStartEvent;
            GroupHappeningEndEvent.On += OnGroupHappeningEndEvent;
            GroupHappeningWinEvent.On += OnGroupHappeningWinEvent;
            DurationItemExpiredEvent.On += OnDurationItemExpiredEvent;
            SoldDecorationWareEvent.On += OnSoldDecorationWareEvent;
            ChallengeRankUpEvent.On += OnChallengeRankUpEvent;
            UnlockChallengeEvent.On += OnUnlockChallengeEvent;
            OutpostRobberyEvent.On += OnOutpostRobberyEvent;
            OutpostRobbedEvent.On += OnOutpostRobbedEvent;
            TransportBlockEvent.On += OnTransportBlockEvent;
            HalloweenTokenEvent.On += OnHalloweenTokenEvent;
            HalloweenRewardEvent.On += OnHalloweenRewardEvent;
            GroupWarAssignmentFailedEvent.On += OnGroupWarAssignmentFailedEvent;
            NewFacebookFriendEvent.On += OnNewFacebookFriendEvent;
        }

        /// <summary>
        /// Any one of these conditions defers display; entries stay queued until Show is called
        /// again while none of them holds.
        /// </summary>
        private bool IsFeedbackPaused() {
            return scene.Controllers.battle.IsActive() ||
                   Fullscreen.IsNoFeedback() ||
                   AnimatedOverlay.IsVisible() ||
                   scene.Controllers.intro.IsRunning();
        }

        /// <summary>
        /// Starts the chain only from idle: it does nothing when both queues are empty, when an
        /// entry is already showing, or when feedback is paused, and in each case leaves the queues
        /// untouched.
        /// </summary>
        public void Show() {
            if (_feedbackQueue.Count == 0 && _fullscreenQueue.Count == 0) {
                return;
            }
            if (_isShowing) {
                Debug.Log("Show() - but currently showing " + _showing);
                return;
            }
            if (IsFeedbackPaused()) {
                Debug.Log("Show() - feedback paused");
                return;
            }
            TryDequeue();
        }

        /// <summary>
        /// Advances past the current entry without checking pause or emptiness; if nothing was
        /// showing it logs an error but still dequeues, which hides this object when both queues
        /// are empty.
        /// </summary>
        public void Next() {
            if (!_isShowing) {
                Debug.LogError("Next() - but no feedback showing, simply continuing");
            }
            else {
                Debug.Log("Next() - currently showing " + _showing);
            }
            TryDequeue();
        }

        /// <summary>
        /// Calls to this method are compiled out unless DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void Dump() {
            Debug.Log("FeedbackController");
            Debug.Log("    showing = " + _showing);
            Debug.Log("    paused = " + IsFeedbackPaused());
            // Names print newest first, since entries are added at the head of each list.
            Debug.Log("    fullscreens - " + string.Join(" ", _fullscreenQueue.Select(v => v.name).ToArray()));
            Debug.Log("    feedbacks   - " + string.Join(" ", _feedbackQueue.Select(v => v.name).ToArray()));
        }

        /// <summary>
        /// Takes the next entry and runs its action, which builds and displays the view. The node
        /// is removed before running, so an entry that throws is logged and dropped and the method
        /// recurses to try the next one, once per failing entry in a row.
        /// </summary>
        private void TryDequeue() {
            // While a fullscreen page is in the history, queued fullscreen entries wait and the
            // popup queue is served instead.
            if (_fullscreenQueue.Count > 0 && Fullscreen.IsHistoryEmpty()) {
                var lastFullscreen = _fullscreenQueue.Last;
                _fullscreenQueue.Remove(lastFullscreen);
                try {
                    lastFullscreen.Value.action();
                } catch (Exception e) {
                    Debug.LogException(e);
                    TryDequeue();
                    return;
                }
                // Logs only the change from idle to showing, not each advance.
                if (!_isShowing) {
                    Debug.Log("TryDequeue() - now showing " + lastFullscreen.Value.name);
                }
                _isShowing = true;
                _showing = lastFullscreen.Value.name;
                return;
            }
            if (_feedbackQueue.Count > 0) {
                var lastFeedback = _feedbackQueue.Last;
                _feedbackQueue.Remove(lastFeedback);
                try {
                    lastFeedback.Value.action();
                } catch (Exception e) {
                    Debug.LogException(e);
                    TryDequeue();
                    return;
                }
                if (!_isShowing) {
                    Debug.Log("TryDequeue() - now showing " + lastFeedback.Value.name);
                }
                _isShowing = true;
                _showing = lastFeedback.Value.name;
                // Popups are drawn inside this object, so it is activated here; the fullscreen
                // branch leaves its active state unchanged.
                gameObject.SetActive(true);
                return;
            }
            // Both queues empty: mark idle and hide this object.
            if (_isShowing) { 
                Debug.Log("TryDequeue() - now hiding " + _showing);
            }
            _isShowing = false;
            _showing = "";
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys every current child of showContainer and adds a fresh instance of prefab, so
        /// each popup replaces the previous one. Unity's Destroy takes effect at the end of the
        /// frame, so the old children still exist during the current frame.
        /// </summary>
        private T AddOrReplace<T>(T prefab) where T : MonoBehaviour {
            for (var i = showContainer.transform.childCount - 1; i >= 0; i--) {
                Destroy(showContainer.transform.GetChild(i).gameObject);
            }
            return showContainer.AddInstance(prefab);
        }

        /// <summary>
        /// Plays the button sound, then advances the same way as Next.
        /// </summary>
        public void OnNextClick() {
            Sound.BUTTON.Play();
            Next();
        }

        /// <summary>
        /// Removes the first queued entry whose tag equals battleID and stops there, so at most one
        /// entry goes. Only battle reports get a battle ID as tag; every other entry has tag 0. An
        /// entry already showing is no longer queued and is not affected.
        /// </summary>
        public void DiscardBattleReport(int battleID) {
            for (var node = _feedbackQueue.First; node != null; node = node.Next) {
                if (node.Value.tag == battleID) {
                    _feedbackQueue.Remove(node);
                    break;
                }
            }
        }

        /// <summary>
        /// Queues a plain text popup; message is captured by the lambda and also embedded in the
        /// entry name, e.g. "message(Hello)". Returns this so calls can be chained.
        /// </summary>
        public FeedbackController AddFeedbackMessage(string message, Sound sound) {
            _feedbackQueue.AddFirst(new TaggedAction(
                "message(" + message + ")",
                () => {
                    AddOrReplace(messageFeedbackPrefab).SetData(message, sound).SetActive();
                }
            ));
            return this;
        }

        /// <summary>
        /// Skips the step when it is already completed or its Init returns false; Init is called
        /// only for steps that are not completed, and it runs now, at enqueue time, not when the
        /// step is shown.
        /// </summary>
        public FeedbackController AddTutorialStep(ATutorialStep step) {
            if (step.IsCompleted() || !step.Init()) {
                return this;
            }
            _feedbackQueue.AddFirst(new TaggedAction(
                "tutorial(" + step.GetType() + ")",
                () => {
                    AddOrReplace(tutorialFeedbackPrefab).SetData(step).SetActive();
                }
            ));
            _stepsAdded++;
            return this;
        }

        /// <summary>
        /// Shows only if AddTutorialStep queued at least one step since the last call; after two
        /// added steps the counter goes from 2 to 0 and Show runs once.
        /// </summary>
        public void MaybeShowTutorial() {
            if (_stepsAdded == 0) {
                return;
            }
            _stepsAdded = 0;
            Show();
        }

        /// <summary>
        /// The Fullscreen.Show method group itself is the action, so the page opens only when the
        /// entry is dequeued.
        /// </summary>
        public void AddPaymentOffer() {
            _fullscreenQueue.AddFirst(new TaggedAction("PaymentOffer", Fullscreen.Show<PaymentOffers>));
        }

        public void AddDailyReward() {
            _fullscreenQueue.AddFirst(new TaggedAction("DailyReward", Fullscreen.Show<DailyRewardPage>));
        }

        public void AddNewsFlash() {
            _fullscreenQueue.AddFirst(new TaggedAction("NewsFlash", () => {
                Fullscreen.Show<NewsPageController>(p => p.ShowAsFeedback());
            }));
        }

        /// <summary>
        /// Shared path for most server events: the entry is named after the event's runtime type
        /// and, when dequeued, fills a fresh instance of feedback from e.
        /// </summary>
        private void EnqueueFeedback<T>(AbstractFeedback<T> feedback, T e) where T : IServerEvent {
            _feedbackQueue.AddFirst(new TaggedAction(
                e.GetType().Name,
                () => {
                    AddOrReplace(feedback).InitFromEvent(e).SetActive();
                }
            ));
        }

        /// <summary>
        /// Map clears and group war ends open fullscreen pages instead of popups, handing the event
        /// to the page once it has been created.
        /// </summary>
        private void OnClearMapEvent(ClearMapEvent e) {
            _fullscreenQueue.AddFirst(new TaggedAction(e.GetType().Name, () => {
                Fullscreen.Show<SectorLiberation>(p => p.OnClearMapEvent(e));
            }));
        }

        private void OnGroupWarEndEvent(GroupWarEndEvent e) {
            _fullscreenQueue.AddFirst(new TaggedAction(e.GetType().Name, () => {
                Fullscreen.Show<GroupWarOverviewPageController>(p => p.Init(e.groupWar, true));
            }));
        }

        private void OnQuestEvent(QuestEvent e) {
            EnqueueFeedback(questFeedbackPrefab, e);
        }

        private void OnQuestDailyEvent(QuestDailyEvent e) {
            EnqueueFeedback(questDailyFeedbackPrefab, e);
        }

        private void OnAchievementEvent(AchievementEvent e) {
            EnqueueFeedback(achievementFeedbackPrefab, e);
        }

        private void OnRankUpEvent(RankUpEvent e) {
            EnqueueFeedback(rankUpFeedbackPrefab, e);
        }

        /// <summary>
        /// Unlike EnqueueFeedback, tags the entry with the battle ID so DiscardBattleReport can
        /// withdraw it later.
        /// </summary>
        private void OnBattleReportEvent(BattleReportEvent e) {
            _feedbackQueue.AddFirst(new TaggedAction(
                e.GetType().Name, e.battle.battleID,
                () => {
                    AddOrReplace(battleReportFeedbackPrefab).InitFromEvent(e).SetActive();
                }
            ));
        }

        /// <summary>
        /// Only battles still running by server time get an under-attack popup; a battle whose
        /// dtEnd is not after App.ServerNow is dropped without any entry.
        /// </summary>
        private void OnBattleStartEvent(BattleStartEvent e) {
            if (e.battleStart.dtEnd > App.ServerNow) {
                EnqueueFeedback(underAttackFeedbackPrefab, e);
            }
        }

        /// <summary>
        /// The rank name is looked up through the key "rank_" plus the user's rank when the event
        /// arrives, not when the message is shown.
        /// </summary>
        private void OnHasBeenAttackedEvent(HasBeenAttackedEvent e) {
            var rankName = Models.i18n.Get("rank_" + Models.user.rank);
            AddFeedbackMessage(Models.i18n.Get("hasBeenAttackedMessage", "rankname", rankName), Sound.FEEDBACK);
        }

        private void OnUnlockUnitEvent(UnlockUnitEvent e) {
            EnqueueFeedback(unlockUnitFeedbackPrefab, e);
        }

        private void OnGroupJoinedEvent(GroupJoinedEvent e) {
            AddFeedbackMessage(Models.i18n.Get("group.joined.message", "name", e.groupText), Sound.NEW_MESSAGE);
        }

        private void OnDeleteGroupEvent(DeleteGroupEvent e) {
            AddFeedbackMessage(Models.i18n.Get("group.deleted.message", "name", e.groupText), Sound.NEW_MESSAGE);
        }

        private void OnDismissedFromGroupEvent(DismissedFromGroupEvent e) {
            AddFeedbackMessage(Models.i18n.Get("group.dismissed.message", "name", e.groupText), Sound.NEW_MESSAGE);
        }

        /// <summary>
        /// Any changeType other than "promote" takes the demotion path, with the red color and
        /// defeat sound. The rank shown is the user's group rank read from the model when the event
        /// arrives, not a value carried by the event.
        /// </summary>
        private void OnGroupRankChangedEvent(GroupRankChangedEvent e) {
            var newRank = Models.i18n.Get("group.rank." + Models.user.groupRank).Color(e.changeType == "promote" ? "#00AA3D" : "#C35F5F");
            if (e.changeType == "promote") {
                AddFeedbackMessage(Models.i18n.Get("group.rank.changed.promote", "rank", newRank), Sound.VICTORY);
            } else {
                AddFeedbackMessage(Models.i18n.Get("group.rank.changed.demote", "rank", newRank), Sound.DEFEAT);
            }
        }

        private void OnTransportPatrolEvent(TransportPatrolEvent e) {
            EnqueueFeedback(patrolFeedbackPrefab, e);
        }

        private void OnTransportRazziaEvent(TransportRazziaEvent e) {
            EnqueueFeedback(razziaFeedbackPrefab, e);
        }

        private void OnEasterTokenEvent(EasterTokenEvent e) {
            EnqueueFeedback(easterTokenFeedbackPrefab, e);
        }

        private void OnEasterRewardEvent(EasterRewardEvent e) {
            EnqueueFeedback(easterRewardFeedbackPrefab, e);
        }

        private void OnXmasTokenEvent(XmasTokenEvent e) {
            EnqueueFeedback(xmasTokenFeedbackPrefab, e);
        }

        private void OnXmasRewardEvent(XmasRewardEvent e) {
            EnqueueFeedback(xmasRewardFeedbackPrefab, e);
        }

        private void OnUserHofEvent(UserHofEvent e) {
            EnqueueFeedback(userHofFeedbackPrefab, e);
        }

        private void OnGroupHofEvent(GroupHofEvent e) {
            EnqueueFeedback(groupHofFeedbackPrefab, e);
        }

        private void OnHappeningStartEvent(HappeningStartEvent e) {
            EnqueueFeedback(happeningStartFeedbackPrefab, e);
        }

        private void OnHappeningEndEvent(HappeningEndEvent e) {
            EnqueueFeedback(happeningEndFeedbackPrefab, e);
        }

        private void OnHappeningWinEvent(HappeningWinEvent e) {
            EnqueueFeedback(happeningWinFeedbackPrefab, e);
        }

        private void OnGroupHappeningStartEvent(GroupHappeningStartEvent e) {
            EnqueueFeedback(groupHappeningStartFeedbackPrefab, e);
        }

        private void OnGroupHappeningEndEvent(GroupHappeningEndEvent e) {
            EnqueueFeedback(groupHappeningEndFeedbackPrefab, e);
        }

        private void OnGroupHappeningWinEvent(GroupHappeningWinEvent e) {
            EnqueueFeedback(groupHappeningWinFeedbackPrefab, e);
        }

        private void OnDurationItemExpiredEvent(DurationItemExpiredEvent e) {
            EnqueueFeedback(durationItemExpiredFeedbackPrefab, e);
        }

        private void OnSoldDecorationWareEvent(SoldDecorationWareEvent e) {
            EnqueueFeedback(soldDecorationWareFeedbackPrefab, e);
        }

        private void OnChallengeRankUpEvent(ChallengeRankUpEvent e) {
            EnqueueFeedback(challengeRankUpFeedbackPrefab, e);
        }

        private void OnUnlockChallengeEvent(UnlockChallengeEvent e) {
            EnqueueFeedback(unlockChallengeFeedbackPrefab, e);
        }

        private void OnOutpostRobberyEvent(OutpostRobberyEvent e) {
            EnqueueFeedback(outpostRobberyFeedbackPrefab, e);
        }

        private void OnOutpostRobbedEvent(OutpostRobbedEvent e) {
            EnqueueFeedback(outpostRobbedFeedbackPrefab, e);
        }

        private void OnTransportBlockEvent(TransportBlockEvent e) {
            EnqueueFeedback(transportBlockedFeedbackPrefab, e);
        }

        private void OnHalloweenTokenEvent(HalloweenTokenEvent e) {
            EnqueueFeedback(halloweenTokenFeedbackPrefab, e);
        }

        private void OnHalloweenRewardEvent(HalloweenRewardEvent e) {
            EnqueueFeedback(halloweenRewardFeedbackPrefab, e);
        }

        private void OnNewFacebookFriendEvent(NewFacebookFriendEvent e) {
            EnqueueFeedback(newFacebookFriendFeedbackPrefab, e);
        }

        /// <summary>
        /// Plain message that uses no values from the event.
        /// </summary>
        private void OnGroupWarAssignmentFailedEvent(GroupWarAssignmentFailedEvent e) {
            AddFeedbackMessage(Models.i18n.Get("groupWar.queue.assigning.failed"), Sound.NEW_MESSAGE);
        }
    }
}
