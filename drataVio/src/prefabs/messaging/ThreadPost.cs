/*
 * Shows one post in a thread view, laid out and coloured by whether the viewer wrote it. Init sets
 * the text and then calls Accept on the writer, which dispatches to the matching Visit overload to
 * set the logo and the "name, date, time" line.
 */
using System;
using drataVio.models;
using drataVio.models.messaging;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.messaging {
    public class ThreadPost : MonoBehaviour, IProfileView {
        /// <summary>
        /// Translucent black for other people's posts, translucent green for the viewer's own
        /// posts.
        /// </summary>
        private static readonly Color OTHER_BG = new Color32((byte) 0, (byte) 0, (byte) 0, (byte) 100);
        private static readonly Color OWN_BG = new Color32((byte) 0, (byte) 170, (byte) 61, (byte) 50);

        public Logo logo;
        public Text message;
        public Text nameAndDate;
        public LayoutGroup logoContainer;
        private Image _bg;

        private Post _post;

        public void Init(Post post, bool isOwn) {
            // Must be stored before Accept, because each Visit reads _post.dt.
            _post = post;
            message.text = _post.message;
            _post.writer.Accept(this);
            // Own posts put the logo container at sibling index 1 and others at 0, which moves it
            // within the layout; the header alignment follows the same choice.
            logoContainer.transform.SetSiblingIndex(isOwn
                ? 1
                : 0);
            nameAndDate.alignment = isOwn
                ? TextAnchor.UpperRight
                : TextAnchor.UpperLeft;

            _bg = GetComponent<Image>();
            _bg.color = isOwn
                ? OWN_BG
                : OTHER_BG;
        }

        private void SetNameAndDate(string who, DateTime when) {
            // Expects a local time; the output is the name, the short date and the short time
            // joined by commas.
            nameAndDate.text = who + ", " + when.ToString("d") + ", " + when.ToString("t");
        }

        public void Visit(IUserProfile profile) {
            logo.SetData(profile, profile.userID > 0);
            SetNameAndDate(profile.name, _post.dt.ToLocalTime());
        }

        public void Visit(INpcProfile profile) {
            throw new NotImplementedException();
        }

        public void Visit(IGroupProfile profile) {
            logo.SetData(profile, profile.groupID > 0);
            SetNameAndDate(profile.GroupText(), _post.dt.ToLocalTime());
        }

        public void Visit(IAdminProfile profile) {
            logo.SetData(profile, true);
            // Admin posts show the localized "admin" label instead of a profile name.
            SetNameAndDate(Models.i18n.Get("admin"), _post.dt.ToLocalTime());
        }
    }
}
