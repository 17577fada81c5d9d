/*
 * Runs the fullscreen chat window with tabs for the lang, group and global channels. ShowChannel
 * is the central refresh. It stores the channel, clears the group notifier when group chat opens,
 * sets the inactive pane, syncs the tab, title and message history, and shows the current system
 * message. While the window is enabled, it follows user changes (chat ban and group membership),
 * chat broadcasts (group notifier and system messages) and the CHAT_GLOBAL setting. The shown
 * system message is rescheduled through a single timer, and sending trims the input and clears it
 * in the send reply.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.types;
using scene.audio;
using Chat = drataVio.models.types.Chat;
using ChatModel = drataVio.models.chat.Chat;

namespace prefabs.chat {
    public class ChatPageController : FullscreenWindow, INavigationChangeListener {
        [SerializeField] public Text titleText;
        [SerializeField, Header("Navigation")] public NavItemGroup navigation;
        [SerializeField] public NavItem langChat;
        [SerializeField] public NavItem groupChat;
        [SerializeField] public NavItem globalChat;
        [SerializeField, Header("Send Message")] public InputField message;
        [SerializeField] public Button sendButton;
        [SerializeField, Header("Messages")] public ChatScroller chatScroller;
        [SerializeField] public GameObject systemMessageContainer;
        [SerializeField] public Text systemMessage;
        [SerializeField, Header("Overlays and Hints")] public GameObject inactivePane;
        [SerializeField] public GameObject bannedOverlay;
        [SerializeField] public GameObject mcNotifier;
        
        /// <summary>
        /// Lang is the starting channel, and Awake shows it.
        /// </summary>
        private Chat.Channel _currentChannel = Chat.Channel.lang;
        private TimerController.Timer _systemMessageTimer;

        private void Awake() {
            navigation.Register(this);
            ShowChannel(_currentChannel);
        }

        /// <summary>
        /// Only these three channels have tabs. Any other value, such as system, throws.
        /// </summary>
        private NavItem NavItemByChannel(Chat.Channel channel) {
            if(channel == Chat.Channel.group)  return groupChat;
            if(channel == Chat.Channel.lang)   return langChat;
            if(channel == Chat.Channel.global) return globalChat;
            throw new InvalidOperationException("channel = " + channel);
        }

        private Chat.Channel ChannelByNavItem(NavItem navItem) {
            if(navItem == groupChat)  return Chat.Channel.group;
            if(navItem == langChat)   return Chat.Channel.lang;
            if(navItem == globalChat) return Chat.Channel.global;
            throw new InvalidOperationException("navItem = " + navItem);
        }

        private void OnEnable() {
            ChangeEventSource<User>.Changed      += OnUserChanged;
            ChatModel.OnBroadcast                += OnChatMessage;
            Settings.CHAT_GLOBAL.Changed         += OnChatSettingChanged;
        }

        private void OnDisable() {
            ChangeEventSource<User>.Changed      -= OnUserChanged;
            ChatModel.OnBroadcast                -= OnChatMessage;
            Settings.CHAT_GLOBAL.Changed         -= OnChatSettingChanged;
        }

        private void SetTitle() {
            // The title key is built from the enum name, for example "chat.channel.group".
            titleText.text = Models.i18n.Get("chat.channel." + _currentChannel);
        }

        private void FillWithHistory() {
            chatScroller.SetData(_currentChannel, ChatModel.GetChannelMessages(_currentChannel).ToArray());
        }

        public void ShowCurrentChannel() {
            ShowChannel(_currentChannel);
        }

        public void ShowChannel(Chat.Channel channel) {
            _currentChannel = channel;
            // Special case: Turn off the group chat notifier when the group chat is opened
            if(mcNotifier.activeSelf && _currentChannel == Chat.Channel.group) {
                mcNotifier.SetActive(false);
            }
            // Both callers pass the negated CHAT_GLOBAL value as the enabled argument.
            MaybeSetInactivePane(_currentChannel, !Settings.CHAT_GLOBAL.IsEnabled());
            navigation.SetCurrent(NavItemByChannel(_currentChannel));
            SetTitle();
            FillWithHistory();
            MaybeShowSystemMessage();
        }

        private void MaybeShowSystemMessage() {
            SetSystemMessage(ChatModel.GetCurrentSystemMessage());
        }

        private void SetSystemMessage(Message msg) {
            // Any earlier schedule is removed first, so at most one system message timer exists.
            if(_systemMessageTimer != null) {
                TimerController.DeregisterTimer(_systemMessageTimer);
                _systemMessageTimer = null;
            }
            systemMessageContainer.SetActive(msg != null);
            if(msg == null) return;
            systemMessage.text = msg.message;
            // The callback asks the chat model again for the current system message when the timer
            // registered for msg.dt runs. The container is then refreshed, or hidden if that query
            // returns null.
            _systemMessageTimer = TimerController.RegisterTimer(msg.dt, MaybeShowSystemMessage);
        }

        /// <summary>
        /// The pane shows only for lang or global while the setting is off, and never for group
        /// chat.
        /// </summary>
        private void MaybeSetInactivePane(Chat.Channel channel, bool enabled) {
            bool isInactive = channel == Chat.Channel.global || channel == Chat.Channel.lang;
            inactivePane.SetActive(isInactive && enabled);
        }

        private void OnUserChanged() {
            bannedOverlay.SetActive(Models.user.bannedFromChat);
            groupChat.SetActive(Models.user.hasGroup);
            // A user who leaves a group while viewing group chat is moved to lang. The group tab
            // is hidden on the line before.
            if(_currentChannel == Chat.Channel.group && !Models.user.hasGroup) ShowChannel(Chat.Channel.lang);
        }

        private void OnChatMessage(Message msg) {
            // A group message arriving while another channel is open lights the notifier once and
            // stops there. Ordinary messages need nothing here because ChatScroller appends its
            // own channel's broadcasts.
            if(_currentChannel != Chat.Channel.group  &&  msg.chatType == Chat.Channel.group  &&  !mcNotifier.gameObject.activeSelf) {
                mcNotifier.SetActive(true);
                return;
            }

            // A system message replaces the shown one and restarts its timer.
            if(msg.chatType == Chat.Channel.system) {
                SetSystemMessage(msg);
                return;
            }
            
        }

        private void OnChatSettingChanged(bool isEnabled) {
            MaybeSetInactivePane(_currentChannel, !isEnabled);
        }

        public void OnSubmitMessageClick() {
            // Whitespace-only input is not sent. The field is cleared inside the reply callback
            // rather than right away.
            string msg = message.text.Trim();
            if(string.IsNullOrEmpty(msg)) return;
            new SendChatMessage(new ActionButton(sendButton), _currentChannel, msg).Run(result => {
                message.text = string.Empty;
            });
        }

        public void OnToggleChannelClick() {
            Sound.BUTTON.Play();
            Settings.CHAT_GLOBAL.ToggleValue();
        }

        public void OnScrollDownClick() {
            chatScroller.ScrollDown();
        }

        public void OnNavigationChange(NavigationEvent evt) {
            // A tab tap is mapped back to its channel and runs the full refresh. An unmapped item
            // throws.
            ShowChannel(ChannelByNavItem(evt.currentItem));
        }
    }
}
