/*
 * Renders one chat message row with the writer's logo and name, the local time and the text.
 * Clicking a row from a channel other than group or system opens a yes/no dialog. Yes sends a
 * report of that message, with the message button passed to the action. No closes without sending.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.profiles;
using drataVio.models.types;
using Chat = drataVio.models.types.Chat;

namespace prefabs.chat {
    public class ChatWindowMessage : InfiniteScroller<Message>.Entry {
        [SerializeField] public Logo logo;
        [SerializeField] public Text writername;
        [SerializeField] public Text datetime;
        [SerializeField] public Text message;
        [SerializeField] public Button messageButton;
        private Message _msg;

        public override void SetData(Message msg) {
            _msg = msg;
            logo.SetData(msg.writer, true);
            writername.text = msg.writer.name;
            // "G" is .NET's general date and long time pattern for the current culture.
            datetime.text = msg.dt.ToLocalTime().ToString("G");
            message.text = msg.message;
        }

        public void OnClick() {
            // Group and system messages return before any dialog is shown, so they cannot be
            // reported from here.
            if(_msg.chatType == Chat.Channel.group || _msg.chatType == Chat.Channel.system) return;
            Dialog.Show(
                Models.i18n.Get("reportChatTitle"),
                Models.i18n.Get("reportChatText"),
                Models.i18n.Get("yes"), () => {
                    new ReportChatMessage(_msg, new ActionButton(messageButton)).Run();
                },
                Models.i18n.Get("no"), null,
                null
            );
        }
    }
}
