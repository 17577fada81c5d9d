/*
 * Central scene controller that drives navigation between views and reacts to model changes. Views
 * live in a stack of IViewState objects whose bottom two, the map and town states pushed in Awake,
 * are never removed by ViewBack. NextView, ReplaceView, ViewBack and ToggleMap each run a
 * transition promise and change the stack around it. A single _transitionIsRunning flag allows
 * only one transition at a time: navigation calls made meanwhile are dropped, and UpdateView is
 * put off until the running transition ends. Model events hooked in Start drive login screens,
 * feedback messages, tutorials and group war panels, and Escape acts as a back key.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using merc.core.payment;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace scene
{
    public class GameController : MonoBehaviour
    {
        #region #### constants & enums ####

        /// <summary>
        /// Chooses whether AddOrReplaceView pushes the target above the current top state or pops
        /// that top state first.
        /// </summary>
        private enum Mode
        {
            ADD,
            REPLACE
        }

        #endregion

        #region #### properties ####

        /// <summary>
        /// Singleton reference, set in Awake to the most recently woken instance.
        /// </summary>
        public static GameController instance;
        /// <summary>
        /// Resolved at the end of Start, after every listener is attached, so code chained on it
        /// can rely on those subscriptions.
        /// </summary>
        public static readonly RSG.Promise startPromise = new RSG.Promise();

        public drataVio.town.TownController town;
        public drataVio.map.MapController map;

        public battle.BattleController battle;
        public SpecialEventsController specialEvents;
        public prefabs.ui.overlay.animated.AnimatedOverlayController animatedOverlay;
        public drataVio.tutorial.QuestTutorialController questTutorial;

        public Button pvpButton;
        public prefabs.GroupWarCountdown groupWarCountdown;
        public prefabs.GroupWarStandings groupWarStandings;
        public prefabs.info.InfoOverlay infoOverlay;
        public IntroController intro;
        public IPaymentController payment;

        public AView[] views;

        /// <summary>
        /// Navigation history, with the visible view on top. Awake seeds it with map below town, so
        /// the town view is on top at start.
        /// </summary>
        private readonly Stack<IViewState> _stateHistory = new Stack<IViewState>();
        /// <summary>
        /// True from the start of a transition or update until its promise chain completes. It
        /// keeps stack changes from overlapping.
        /// </summary>
        private bool _transitionIsRunning;
        /// <summary>
        /// Last seen daily reward availability, so a feedback message is added only when it changes
        /// from unavailable to available.
        /// </summary>
        private bool _prevDailyRewardAvailable;
        /// <summary>
        /// Set after the first user change with a verified, named user, so OnGameStart and
        /// ServerEventStore.Fire run only once.
        /// </summary>
        private bool _runOnce;
        /// <summary>
        /// User ID recorded while that user had no name; OnGameStart skips the news flash for this
        /// account.
        /// </summary>
        private int _namelessUserID;
        /// <summary>
        /// Holds at most one UpdateView call queued during a transition. A later call overwrites
        /// it, and it clears itself after it runs.
        /// </summary>
        private System.Func<RSG.IPromise> UpdateViewDeferred;

        #region #### lifecycle methods ####

        private void Awake()
        {
            instance = this;

            foreach (var view in views)
            {
                view.Init();
            }

            // Map is pushed first and town second, so town is the visible top and the two form the
            // floor that ViewBack keeps.
            _stateHistory.Push(new drataVio.map.MapController.DefaultState());
            _stateHistory.Push(new drataVio.town.TownController.DefaultState());
            payment = new PaypalPaymentController();
        }

        private void Start()
        {
            User.Changed += OnUserChanged;
            Town.Changed += OnTownChanged;
            Map.Changed += OnMapChanged;
            Models.AddListener(Models.Types.group | Models.Types.all, RefreshGroupWarInfo);
            Settings.INFO_OVERLAY.Changed += OnInfoOverlayChanged;
            // Syncs the overlay with the current setting at once instead of waiting for a Changed
            // event.
            OnInfoOverlayChanged(Settings.INFO_OVERLAY.IsEnabled());
            startPromise.Resolve();
        }

        private void OnInfoOverlayChanged(bool isEnabled)
        {
            Extensions.SetActive(infoOverlay, isEnabled);
        }

        #endregion

        #region #### key/back navigation ####

        /// <summary>
        /// Moves the app to the background on Android
        /// </summary>
		[System.Diagnostics.Conditional ("UNITY_ANDROID")]
        private void MoveTaskToBack()
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            bool success = currentActivity.Call<bool>("moveTaskToBack", true);
        }

        private void Update()
        {
            // Escape, which is also the Android back key in Unity, is handled in a fixed priority
            // order: only the first matching open layer is acted on.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                var selectedObject = EventSystem.current.currentSelectedGameObject;
                if (selectedObject && selectedObject.GetComponent<InputField>())
                {
                    //don't use back on inputFields
                    return;
                }

                // While the intro runs the key is ignored entirely.
                if (Controllers.intro.IsRunning())
                {
                    return;
                }

                // A running battle is left through an instant ViewBack before any overlay or
                // window is considered.
                if (battle.IsActive())
                {
                    ViewBackInstant();
                }
                else if (prefabs.ui.overlay.animated.AnimatedOverlay.IsVisible())
                {
                    prefabs.ui.overlay.animated.AnimatedOverlay.Close();
                }
                else if (prefabs.Fullscreen.IsVisible())
                {
                    // A fullscreen page that is not escapable absorbs the key, and nothing else is
                    // closed.
                    if (prefabs.Fullscreen.IsEscapable())
                    {
                        prefabs.Fullscreen.Back();
                    }
                }
                else if (prefabs.Window.IsVisible())
                {
                    prefabs.Window.Hide();
                }
                else if (prefabs.Build.IsVisible())
                {
                    ui.UiController.overlay.build.SlideOut();
                }
                else
                {
                    // With nothing open, Escape opens the menu page.
                    prefabs.Fullscreen.Show<prefabs.menu.MenuPage>();
                }
            }
        }
        #endregion

        #region #### event handling ####

        /// <summary>
        /// Branches in priority order: email verification, then name or login (with PIN entry shown
        /// after it when a PIN is active), otherwise normal play. Only the last branch reaches the
        /// daily reward and one-time start logic.
        /// </summary>
        private void OnUserChanged()
        {
            if (Models.user.needsVerification)
            {
                prefabs.Fullscreen.Show<prefabs.VerifyEmail>();
            }
            else if (string.IsNullOrEmpty(Models.user.name))
            {
                // Example: user 42 arrives without a name, so 42 is stored; after the name is set,
                // OnGameStart sees userID 42 equal to this value and skips the news flash.
                _namelessUserID = Models.user.userID;
                prefabs.Fullscreen.Show<prefabs.NameOrLogin>();
                if (Models.user.hasActivePin)
                {
                    prefabs.Fullscreen.Show<prefabs.EnterPin>();
                }
            }
            else
            {
                // Example: false then true adds a daily reward message; true then false only
                // updates the stored flag; an unchanged value does nothing.
                if (_prevDailyRewardAvailable != Models.user.dailyReward.available)
                {
                    if (Models.user.dailyReward.available)
                    {
                        prefabs.Feedback.AddDailyReward();
                    }
                    _prevDailyRewardAvailable = Models.user.dailyReward.available;
                }

                if (!_runOnce)
                {
                    OnGameStart();
                    ServerEventStore.Fire();
                    _runOnce = true;
                }
            }
        }

        /// <summary>
        /// Queues feedback for unread battle reports and news, then shows it. MarkBattlesRead runs
        /// right after the battle message is queued.
        /// </summary>
        public void OnGameStart()
        {
            if (Models.user.numUnreadBattles > 0)
            {
                prefabs.Feedback.AddFeedbackMessage(
                    Models.i18n.Get("feedback.battleReports.unread"),
                    audio.Sound.NEW_MESSAGE);
                new drataVio.core.actions.MarkBattlesRead().Run();
            }
            
            // The news flash is skipped for the account that was nameless earlier in this session.
            if (Models.user.numUnreadNews > 0 && Models.user.userID != _namelessUserID
            )
            {
                prefabs.Feedback.AddNewsFlash();
            }
            prefabs.Feedback.Show();
        }
        
        /// <summary>
        /// Listener for group or all model changes; refreshes both group war panels.
        /// </summary>
        private void RefreshGroupWarInfo()
        {
            groupWarCountdown.Refresh();
            groupWarStandings.Refresh();
        }

        /// <summary>
        /// Queues three town tutorial steps in order; MaybeShowTutorial decides whether one is
        /// shown.
        /// </summary>
        private void OnTownChanged()
        {
            prefabs.Feedback
                    .AddTutorialStep(Tutorial.TrainingStep())
                    .AddTutorialStep(Tutorial.ChurchReadyStep())
                    .AddTutorialStep(Tutorial.EnergyStep())
                    .MaybeShowTutorial()
                ;
        }
        
        private void OnMapChanged()
        {
            prefabs.Feedback
                .AddTutorialStep(Tutorial.OutpostAvailableStep())
                .MaybeShowTutorial()
            ;
        }

        #endregion

        #region #### handling-views-methods ####
        
        /// <summary>
        /// The click handlers play the button sound; the ViewBack methods they call do not.
        /// </summary>
        public void OnLastViewInstantClick()
        {
            audio.Sound.BUTTON.Play();
            ViewBackInstant();
        }
        
        public void ViewBackInstant()
        {
            ViewBack(transitions.Transitions.INSTANT);
        }

        public void OnLastViewPanClick()
        {
            audio.Sound.BUTTON.Play();
            ViewBackPan();
        }

        public void ViewBackPan()
        {
            ViewBack(transitions.Transitions.PAN);
        }

        /// <summary>
        /// Pushes target above the current view. If the top state has the same runtime type as
        /// target, the top state is replaced instead.
        /// </summary>
        public void NextView(transitions.ITransition transition, IViewState target, System.Action customRestoreAction = null)
        {
            AddOrReplaceView(transition, target, Mode.ADD, customRestoreAction);
        }

        /// <summary>
        /// Always pops the current top before target is pushed.
        /// </summary>
        public void ReplaceView(transitions.ITransition transition, IViewState target, System.Action customRestoreAction = null)
        {
            AddOrReplaceView(transition, target, Mode.REPLACE, customRestoreAction);
        }

        /// <summary>
        /// Dropped while a transition runs, and does nothing when only the two base states remain.
        /// Otherwise the top state is popped at once and the transition runs from it to the state
        /// now exposed.
        /// </summary>
        public void ViewBack(transitions.ITransition transition)
        {
            if (_transitionIsRunning)
            {
                Debug.LogWarning("ViewBack() is skipped, transitionRunning");
                return;
            }

            if (_stateHistory.Count == 2)
            {
                return;
            }

            _transitionIsRunning = true;
            Debug.Log("ViewBack() on [ " + string.Join(", ", _stateHistory.Select(s => s.ToString()).ToArray()) + " ]");
            var origin = _stateHistory.Pop();
            var target = _stateHistory.Peek();
            DoRunTransition(transition, origin, target);
        }

        /// <summary>
        /// Marks every stacked state whose type is listed in toUpdate with updated as its
        /// replacement. The visible state is swapped now, and lower ones are swapped when a
        /// transition next targets them.
        /// </summary>
        public void UpdateView(IViewState updated, params System.Type[] toUpdate)
        {
            if (_transitionIsRunning)
            {
                // Not run now: DoRunTransition calls this after the current transition, and it
                // then clears itself.
                UpdateViewDeferred = () => DoUpdateView(updated, toUpdate).Then(() => { UpdateViewDeferred = null; });
            }
            else
            {
                _transitionIsRunning = true;
                DoUpdateView(updated, toUpdate).Done(() => { _transitionIsRunning = false; });
            }
        }

        /// <summary>
        /// Example with stack [Town, Map]: adding a Battle state ends as [Battle, Town, Map];
        /// adding another Battle state pops the first because the types match, giving [Battle',
        /// Town, Map]. The transition starts from a snapshot of the old top, and target is pushed
        /// only after it resolves.
        /// </summary>
        private void AddOrReplaceView(transitions.ITransition transition, IViewState target, Mode mode, System.Action customRestoreAction)
        {
            if (_transitionIsRunning)
            {
                Debug.LogWarning("AddOrReplaceView(" + target + ", " + mode + ") is skipped, transitionRunning");
                return;
            }

            _transitionIsRunning = true;
            Debug.Log("AddOrReplaceView(" + target + ", " + mode + ") on [ " + string.Join(", ", _stateHistory.Select(s => s.ToString()).ToArray()) + " ]");
            var origin = _stateHistory.Peek();
            if (mode == Mode.REPLACE || origin.GetType() == target.GetType())
            {
                _stateHistory.Pop();
            }

            if (customRestoreAction != null)
            {
                // Stored on the previous top state, which in ADD mode stays in the history beneath
                // target.
                origin.SetEnterAction(customRestoreAction);
            }
            var snapshot = origin.MakeSnapshot();
            DoRunTransition(transition, snapshot, target, () => _stateHistory.Push(target));
        }

        private RSG.IPromise DoUpdateView(IViewState updated, System.Type[] toUpdate)
        {
            Debug.Log("UpdateView(" + updated + ", " + string.Join(", ", toUpdate.Select(s => s.ToString()).ToArray()) + ") [ " + string.Join(", ", _stateHistory.Select(s => s.ToString()).ToArray()) + " ]");

            // Matches the exact runtime type, so subclasses of a listed type are not marked.
            foreach (var state in _stateHistory)
            {
                if (toUpdate.Contains(state.GetType()))
                {
                    state.Updated = updated;
                }
            }

            var topMost = _stateHistory.Peek();
            if (topMost.Updated == null)
            {
                return RSG.Promise.Resolved();
            }

            return ReplaceUpdated(topMost);
        }

        /// <summary>
        /// Runs an instant transition from target to its Updated state, then puts that state in
        /// place of the top stack entry. Callers make sure target is the top entry at that moment.
        /// </summary>
        private RSG.IPromise ReplaceUpdated(IViewState target)
        {
            return transitions.Transitions.INSTANT.Run(target, target.Updated).Then(() =>
            {
                _stateHistory.Pop();
                _stateHistory.Push(target.Updated);
            });
        }

        /// <summary>
        /// Chains in order: the transition, the caller's stack update, a swap to target.Updated,
        /// any deferred UpdateView, and the flag reset. The stack update must come before the swap
        /// because ReplaceUpdated pops the top entry.
        /// </summary>
        private void DoRunTransition(transitions.ITransition transition, IViewState origin, IViewState target, System.Action doneHandler = null)
        {
            RSG.IPromise promise = transition.Run(origin, target);

            if (doneHandler != null)
            {
                promise = promise.Then(doneHandler);
            }

            // Checked when the chain is built. A mark set later by a deferred UpdateView is
            // handled by that deferred call.
            if (target.Updated != null)
            {
                promise = promise.Then(() => ReplaceUpdated(target));
            }

            promise = promise.Then(() => UpdateViewDeferred != null ? UpdateViewDeferred() : RSG.Promise.Resolved());

            promise.Done(() => { _transitionIsRunning = false; });
        }
        #endregion

        #region #### buttonManagement ####

        /// <summary>
        /// Swaps the top two stack entries with an instant transition, e.g. [Town, Map] becomes
        /// [Map, Town snapshot]. Both are popped first and pushed back, old top first, only after
        /// the transition resolves.
        /// </summary>
        public void ToggleMap()
        {
            if (_transitionIsRunning)
            {
                return;
            }
            audio.Sound.BUTTON.Play();
            _transitionIsRunning = true;
            var origin = _stateHistory.Pop().MakeSnapshot();
            var target = _stateHistory.Pop();
            DoRunTransition(transitions.Transitions.INSTANT, origin, target, () =>
            {
                _stateHistory.Push(origin);
                _stateHistory.Push(target);
            });
        }

        /// <summary>
        /// Fetches the duel opponent through an action bound to pvpButton. An active duel battle
        /// opens its battle view; otherwise the PvP details window is shown with the duel data.
        /// </summary>
        public void ShowPvPDetails()
        {
            new drataVio.core.actions.GetDuelOpponent(new drataVio.core.actions.ActionButton(pvpButton)).Run(result =>
            {
                if (result.duel.IsBattleActive())
                {
                    Controllers.battle.ShowBattlePlay(result.duel.GetActiveBattle().battleID);
                }
                else
                {
                    prefabs.Window.Show<prefabs.PvPDetailsPage>(p => p.UpdateData(result.duel));
                }
            });
        }

        #endregion

        #endregion
    }
}
