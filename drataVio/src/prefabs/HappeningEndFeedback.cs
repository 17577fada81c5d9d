/*
 * Announces the end of a happening. It shows the winner's logo, a bold title built from the
 * happening type, the winner's name and score, and when the ranking ends, then plays the feedback
 * sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class HappeningEndFeedback : AbstractFeedback<HappeningEndEvent> {
		public Logo winnerLogo;
		public Text message;


		public override AbstractFeedback InitFromEvent(HappeningEndEvent e) {
			SetData(e.type, e.winner, e.winnerScore);

			return this;
		}

		private void SetData(string type, IUserProfile winner, int winnerScore) {
			winnerLogo.SetData(winner, false);
			// The ranking end time comes from the global Models.all.happening, not from the event.
			// It is converted to local time and formatted "g", which gives a culture-specific
			// short date and short time.
			message.text = (Models.i18n.Get("happening.end") + " " + Models.i18n.Get("happening." + type + ".title")).Bold() + "\n" +
				Models.i18n.Get("happening.winner", "winner", winner.name.Bold().Color("#00AA3D"), "points", winnerScore.ToString("N0").Color("#01ADEF")) + "\n" +
				Models.i18n.Get("happening.ranking", "end", Models.all.happening.dtEnd.ToLocalTime().ToString("g").Bold().Color("#01ADEF"));

			Sound.FEEDBACK.Play();
		}
	}
}
