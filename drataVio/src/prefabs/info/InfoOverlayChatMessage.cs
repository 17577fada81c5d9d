/*
 * Renders one chat message in the overlay: the writer's logo without its avatar frame, and the
 * text prefixed by the writer's name in a fixed color and larger size.
 */
namespace prefabs.info {
    using drataVio.core;
    using drataVio.models.chat;
    using UnityEngine;
    using UnityEngine.UI;
    using Message = drataVio.models.chat.Message;

    public class InfoOverlayChatMessage : MonoBehaviour {
        public const string USERNAME_COLOR = "#DEB530FF";
        
        public Logo logo;
        public Text msg;

        public void Init(Message msg) {
            logo.SetData(msg.writer);
            logo.transform.GetComponentInChildren<AvatarLogo>().frame.SetActive(false);

            this.msg.text = (msg.writer.name + ": ").Color(USERNAME_COLOR).Size(40) + msg.message;
        }
    }
}
