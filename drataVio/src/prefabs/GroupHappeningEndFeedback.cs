/*
 * Fills the popup shown when a group happening ends: the winner's logo, then three lines of text
 * with the happening title, the winner's name and score, and the ranking end time, and then plays
 * the feedback sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine.UI;
using Object = System.Object;
using String = System.String;

namespace prefabs {
    public sealed class GroupHappeningEndFeedback : AbstractFeedback<GroupHappeningEndEvent> {
        public GroupLogo winnerLogo;
        public Text message;

        /// <summary>
        /// Returns itself so FeedbackController can chain SetActive on the result.
        /// </summary>
        public override AbstractFeedback InitFromEvent(GroupHappeningEndEvent e) {
            SetData(e.type, e.winner, e.winnerScore);
            return this;
        }

        /// <summary>
        /// The score uses the N0 format, so 12345 becomes 12,345 in an English culture. The end
        /// time comes from Models.all.groupHappening, not from the event.
        /// </summary>
        private void SetData(String type, IGroupProfile winner, int winnerScore) {
            winnerLogo.SetData(winner);
            message.text = 
                (Models.i18n.Get("happening.end") + " " + Models.i18n.Get("groupHappening." + type + ".title")).Bold() + "\n" +
                Models.i18n.Get("happening.winner", 
                    "winner", winner.name.Bold().Color("#00AA3D"), 
                    "points", winnerScore.ToString("N0").Color("#01ADEF")) + "\n" +
                Models.i18n.Get("groupHappening.ranking", "end",
                    Models.all.groupHappening.dtEnd.ToLocalTime().ToString("g").Bold().Color("#01ADEF"));
            Sound.FEEDBACK.Play();
        }
    }
}
