/*
 * Shows the latest messages of one chat channel in a fixed set of message slots. A queue mirrors
 * what is displayed and holds at most as many messages as there are slots. SetChannel refills it
 * from Chat.GetChannelMessages, UpdateWith appends live messages, and both redraw through
 * ModelToDisplay. Init must run before either, since it creates the queue.
 */
namespace prefabs.info {
    using System.Collections.Generic;
    using chat;
    using drataVio.core;
    using drataVio.models.chat;
    using ui.overlay.animated;
    using UnityEngine;
    using Message = drataVio.models.chat.Message;
    using Channel = drataVio.models.types.Chat.Channel;

    public class InfoOverlayChatDisplay : MonoBehaviour {
        /// <summary>
        /// Display slots in order; their count sets the queue capacity and how many messages are
        /// fetched per channel.
        /// </summary>
        public InfoOverlayChatMessage[] messages;

        private Channel _currentChannel;
        private Queue<Message> _messages;

        public Channel channel {
            get { return _currentChannel; }
        }

        public void Init() {
            _messages = new Queue<Message>(messages.Length);
        }

        public void Show() {
            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void SetChannel(Channel channel) {
            _currentChannel = channel;
            InitChannel();
        }

        public bool IsChannel(Channel channel) {
            return _currentChannel == channel;
        }

        public void UpdateWith(Message msg) {
            // Messages from other channels are dropped, so the queue only ever holds the current
            // channel.
            if (msg.chatType != _currentChannel) {
                return;
            }

            // When the queue is full, the oldest message is removed first, keeping the count at
            // the slot count.
            if (_messages.Count == messages.Length) {
                _messages.Dequeue();
            }

            _messages.Enqueue(msg);
            ModelToDisplay();

        }

        private void InitChannel() {
            _messages.Clear();

            var messages = Chat.GetChannelMessages(_currentChannel, this.messages.Length);
            foreach (Message m in messages) {
                _messages.Enqueue(m);
            }
            
            ModelToDisplay();
        }

        /// <summary>
        /// Fills slots in queue order and hides the rest; e.g. 5 slots and 3 messages show slots 0
        /// to 2 and hide slots 3 and 4.
        /// </summary>
        private void ModelToDisplay() {
            int iter = 0;
            foreach (Message m in _messages) {
                InfoOverlayChatMessage entry = messages[iter];
                entry.SetActive(true);
                entry.Init(m);
                iter++;
            }
            for (; iter < messages.Length; iter++) {
                messages[iter].SetActive(false);
            }
        }

        public void OnOpenChatWindowClick() {
            scene.audio.Sound.BUTTON.Play();
            // Opens the fullscreen chat page on the channel shown here.
            Fullscreen.Show<ChatPageController>(p => p.ShowChannel(_currentChannel));
        }
    }
}
