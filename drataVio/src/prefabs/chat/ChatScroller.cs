/*
 * Lists one channel's chat messages. SetData records the channel, replaces the items and scrolls
 * to the bottom. While enabled, broadcasts for that channel are appended. If the list was at its
 * end-of-data state, which the base class signals through OnEod and OnNotEod, the view follows the
 * new message; otherwise the scroll-down button animates.
 */
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.chat;
using drataVio.models.types;
using Chat = drataVio.models.types.Chat;
using ChatModel = drataVio.models.chat.Chat;

namespace prefabs.chat {
    public sealed class ChatScroller : InfiniteScroller<Message> {
        public Button scrollDownButton;
        public UnityEngine.Animator scrollDownButtonAnimator;
        private Chat.Channel _channel;
        private bool _eod;

        protected override void OnEnable() {
            ChatModel.OnBroadcast += OnChatMessage;
        }

        protected override void OnDisable() {
            ChatModel.OnBroadcast -= OnChatMessage;
        }

        public void SetData(Chat.Channel channel, Message[] data) {
            _channel = channel;
            SetData(data);
            ScrollDown();
        }

        private void OnChatMessage(Message msg) {
            if(msg.chatType != _channel) return;
            // This is read before AddData, so the decision reflects the scroll position before the
            // new row was added.
            bool atBottom = _eod;
            AddData(new[] {msg});
            if(atBottom) {
                ScrollDown();
            } else {
                // The animation stops again in OnEod once the user reaches the bottom.
                scrollDownButtonAnimator.SetBool("animate", true);
            }
        }

        protected override void OnEod() {
            _eod = true;
            scrollDownButtonAnimator.SetBool("animate", false);
            scrollDownButton.SetActive(false);
        }

        protected override void OnNotEod() {
            _eod = false;
            if(!scrollDownButton.isActiveAndEnabled) scrollDownButton.SetActive(true);
        }
    }
}
