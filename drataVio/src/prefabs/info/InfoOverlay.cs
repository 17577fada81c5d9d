/*
 * Drives a heads-up overlay that cycles through four sections in a fixed ring (group chat,
 * language chat, global chat, quest tracker) and slides open or closed through the HUD animator.
 * OnChange runs whenever the user or group model changes. It recomputes which sections are enabled
 * and shows the active section again, which can move the display to another section. Chat
 * broadcasts are passed to InfoOverlayChatDisplay, and group-channel messages also drive a
 * notification icon and an animated arrow on the switch button. Listeners are attached in OnEnable
 * and removed in OnDisable, which also closes the overlay.
 */
namespace prefabs.info {
    using System;
    using System.Linq;
    using core;
    using drataVio.core;
    using drataVio.core.actions;
    using drataVio.models;
    using drataVio.models.types;
    using scene.ui;
    using UnityEngine;
    using UnityEngine.UI;
    using Message = drataVio.models.chat.Message;

    public class InfoOverlay : MonoBehaviour {
        [SerializeField] private Text header;
        [SerializeField] private GameObject inactivePane;
        [SerializeField] private InfoOverlayChatDisplay chatDisplay;
        [SerializeField] private QuestTracker questTracker;
        [SerializeField] private Image mcNotification;
        [SerializeField] private Animator switchButton;

        /// <summary>
        /// Animator of the HUD object fetched in Awake, not of this component; DoOpenOverlay and
        /// DoCloseOverlay play its "open" and "close" states.
        /// </summary>
        private Animator _animator;

        /// <summary>
        /// Tracks whether the overlay was last opened or closed; CloseOverlay checks it so that
        /// closing an already closed overlay does not replay the close animation.
        /// </summary>
        private bool _isOpen;

        #region Model functions

        /// <summary>
        /// One node of a circular list. Each static instance holds a show action. The language and
        /// global channels also hold an extra action that runs when the section is shown while
        /// disabled.
        /// </summary>
        sealed class Section {
            public static readonly Section groupChat = new Section(io => io.SwitchToChannel(Chat.Channel.group));
            public static readonly Section langChat = new Section(io => io.SwitchToChannel(Chat.Channel.lang),
                io => io.SetChannelInactive());
            public static readonly Section globalChat = new Section(io => io.SwitchToChannel(Chat.Channel.@global),
                io => io.SetChannelInactive());
            public static readonly Section questTracking = new Section(io => io.SwitchToTracker());
            

            private readonly Action<InfoOverlay> _onShow;
            private readonly Action<InfoOverlay> _onDisable;
            /// <summary>
            /// Starts true for every section; OnChange overwrites it from the model and settings.
            /// </summary>
            private bool _enabled = true;
            private Section _next;
            /// <summary>
            /// Marks the section currently on screen; Show and Next clear it before moving on, so
            /// GetActive finds a marked node while walking the ring.
            /// </summary>
            private bool _showing;

            static Section() {
                // Links groupChat to langChat to globalChat to questTracking and back to
                // groupChat; the final Then returns groupChat, so groupChat starts as the active
                // section.
                groupChat.Then(langChat).Then(globalChat).Then(questTracking).Then(groupChat)._showing = true;
            }

            private Section(Action<InfoOverlay> onShow, Action<InfoOverlay> onDisable = null) {
                _onShow = onShow;
                _onDisable = onDisable;
            }

            private Section Then(Section next) {
                _next = next;
                return next;
            }
            
            public void SetEnabled(bool enabled) {
                _enabled = enabled;
            }

            /// <summary>
            /// A disabled section without a disable action passes the call to the next node; a
            /// disabled section with one is still shown and then marked inactive. Because langChat
            /// and globalChat both have disable actions, a walk from any node ends at one of them
            /// at the latest. Example: the user has no group and groupChat is active, so
            /// groupChat.Show forwards to langChat, which shows the language channel with the
            /// inactive pane on top.
            /// </summary>
            public void Show(InfoOverlay io) {
                _showing = false;
                if (!_enabled && _onDisable == null) {
                    _next.Show(io);
                    return;
                }
                _onShow(io);
                if (!_enabled) {
                    _onDisable(io);
                }
                _showing = true;
            }

            /// <summary>
            /// Used by the switch button: leaves this section and shows the next one, so disabled
            /// sections are skipped exactly as in Show.
            /// </summary>
            public void Next(InfoOverlay io) {
                _showing = false;
                _next.Show(io);
            }
            
            public static Section GetActive() {
                return groupChat.DoGetActive();
            }

            /// <summary>
            /// Recursive walk starting at groupChat; it ends only at a node whose _showing is set,
            /// which the static constructor and Show provide.
            /// </summary>
            Section DoGetActive() {
                return _showing ? this : _next.DoGetActive();
            }
        }

        #endregion

        #region Mono Functions

        private void Awake() {
            // Init creates the chat display's message queue, which SetChannel and UpdateWith need,
            // so it runs before any section can be shown.
            _animator = scene.ui.UiController.headUpDisplay.GetComponent<Animator>();
            chatDisplay.Init();
        }

        private void OnEnable() {
            // Both subscriptions are undone in OnDisable, so a disabled overlay receives no model
            // or chat callbacks.
            Models.AddListener(Models.Types.user | Models.Types.group, OnChange);
            drataVio.models.chat.Chat.OnBroadcast += OnBroadcast;
        }

        private void OnDisable() {
            Models.RemoveListener(OnChange);
            drataVio.models.chat.Chat.OnBroadcast -= OnBroadcast;
            CloseOverlay();
        }

        #endregion

        private void OnChange() {
            // Group chat needs a group. Language and global chat both follow the global-chat
            // setting. The tracker needs its setting and a tracked quest.
            Section.groupChat.SetEnabled(Models.user.hasGroup);
            Section.langChat.SetEnabled(Settings.CHAT_GLOBAL.IsEnabled());
            Section.globalChat.SetEnabled(Settings.CHAT_GLOBAL.IsEnabled());
            Section.questTracking.SetEnabled(Settings.QUEST_TRACKING.IsEnabled() && Models.user.HasTrackedQuest());
            
            // Showing the active section again applies the new enabled flags and moves on if the
            // section just became unusable; it also refreshes the tracker header and counts.
            Section.GetActive().Show(this);
        }

        private void SwitchToChannel(Chat.Channel channel) {
            questTracker.Hide();
            inactivePane.SetActive(false);

            chatDisplay.Show();
            chatDisplay.SetChannel(channel);
            header.text = Models.i18n.Get("chat.channel." + channel);

            // Once the group channel is on display, the pending group-message icon and arrow are
            // cleared.
            if (chatDisplay.IsChannel(Chat.Channel.group)) {
                SetMCNotifications(false, false);
            }
        }

        private void SetChannelInactive() {
            inactivePane.SetActive(true);
        }

        private void SwitchToTracker() {
            User.UserQuest trackedQuest = Models.user.GetTrackedQuest();
            // Reached only while questTracking is enabled, which OnChange ties to having a tracked
            // quest, so a missing quest here is treated as an error.
            if (trackedQuest == null) {
                throw new InvalidOperationException("SwitchToTracker(), but no quest is being tracked");
            }
            chatDisplay.Hide();
            inactivePane.SetActive(false);


            int numCompleted = trackedQuest.objectives.Count(x => x.completed);
            int numTotal = trackedQuest.objectives.Count();
            // Header shows the quest title and its completed count, e.g. 2 of 5 objectives done
            // gives "Title (2/5)".
            header.text = trackedQuest.GetCon().GetTitle() + " (" + numCompleted + "/" + numTotal + ")";
            questTracker.Show();
            questTracker.SetData(trackedQuest);

        }

        private void OnBroadcast(Message msg) {
            if (msg.chatType == Chat.Channel.group) {
                bool wasClosed = chatDisplay.isActiveAndEnabled;
                bool isMCDisplay = chatDisplay.IsChannel(Chat.Channel.group);
                // The icon shows only while the overlay is closed. The arrow animates only while
                // the overlay is open and the group channel is not on screen, meaning the chat
                // display is inactive or set to another channel.
                SetMCNotifications(!_isOpen, (!wasClosed || !isMCDisplay) && _isOpen);
            }

            // UpdateWith ignores messages from channels other than the displayed one.
            chatDisplay.UpdateWith(msg);
        }

        public void OnJoinGlobalClick() {
            scene.audio.Sound.BUTTON.Play();
            Settings.CHAT_GLOBAL.SetValue(true);
            // Switches directly, without moving the Section ring's active marker.
            SwitchToChannel(Chat.Channel.global);
        }

        public void OnSwitchSectionClick() {
            scene.audio.Sound.BUTTON.Play();
            Section.GetActive().Next(this);
        }

        public void OnToggleClick() {
            scene.audio.Sound.BUTTON.Play();
            ToggleOverlay();
        }

        public void ToggleOverlay() {
            if (_isOpen) {
                DoCloseOverlay();
            } else {
                DoOpenOverlay();
            }
        }

        public void CloseOverlay() {
            if (_isOpen) {
                DoCloseOverlay();
            }
        }

        private void DoCloseOverlay() {
            // Closing turns the arrow into the icon: the icon shows if the arrow was animating,
            // and the arrow stops.
            SetMCNotifications(switchButton.GetBool("animate"), false);
            _animator.Play("close");
            _isOpen = false;
        }

        private void DoOpenOverlay() {
            bool wasClosed = chatDisplay.isActiveAndEnabled;
            bool isMCDisplay = chatDisplay.IsChannel(Chat.Channel.group);
            // Opening turns the icon into the arrow: the icon hides, and the arrow animates if the
            // icon was showing and the group channel is not on screen.
            SetMCNotifications(false, mcNotification.gameObject.activeSelf && (!isMCDisplay || !wasClosed));
            _animator.Play("open");
            _isOpen = true;
        }

        /// <summary>
        /// Modifies the notifications for a new MC messages. 
        /// </summary>
        /// <param name="enableIcon">If the MC icon above the chat window should be displayed.</param>
        /// <param name="enableArrow">If the arrow on the button should have an animation.</param>
        public void SetMCNotifications(bool enableIcon, bool enableArrow) {
            // Without a group neither notification is shown, whatever the caller asks.
            enableIcon = enableIcon && Models.user.hasGroup;
            enableArrow = enableArrow && Models.user.hasGroup;
            mcNotification.SetActive(enableIcon);
            switchButton.SetBool("animate", enableArrow);
        }
    }
}
