/*
 * Fills the popup shown when a group happening starts with a bold heading, the happening's
 * description and its end time, then plays the feedback sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine.UI;
using Object = System.Object;
using String = System.String;

namespace prefabs {
    public sealed class GroupHappeningStartFeedback : AbstractFeedback<GroupHappeningStartEvent> {
        public Text message;

        public override AbstractFeedback InitFromEvent(GroupHappeningStartEvent e) {
            SetData(e.type, e.dtEnd);
            return this;
        }

        /// <summary>
        /// dtEnd is converted to local time and printed with the "g" pattern, which is the
        /// culture's short date followed by its short time.
        /// </summary>
        private void SetData(String type, System.DateTime dtEnd) {
            message.text =
                Models.i18n.Get("groupHappening.started").Bold() + "\n" +
                Models.i18n.Get("groupHappening." + type + ".description") + " " +
                Models.i18n.Get("happening.end") + " " +
                dtEnd.ToLocalTime().ToString("g").Bold().Color("#01ADEF");
            Sound.FEEDBACK.Play();
        }
    }
}
