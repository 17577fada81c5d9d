/*
 * Shows the result of a group happening from a GroupHappeningWinEvent. It builds a bold title from
 * the happening type and a localized line with coins, score and place. It then fills the coin
 * amount, turns on one place badge and plays the feedback sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class GroupHappeningWinFeedback : AbstractFeedback<GroupHappeningWinEvent> {
		public Text message;
		public Text amount;

		public GameObject first;
		public GameObject second;
		public GameObject third;
		public GameObject topten;


		public override AbstractFeedback InitFromEvent(GroupHappeningWinEvent e) {
			SetData(e.type, e.pos, e.coins, e.score);
			return this;
		}

		private void SetData(string type, int place, int coins, int score) {
			// The title key is built from the type: a type "x" looks up groupHappening.x.title.
			// Numbers use N0 group separators in the current culture.
			message.text = (Models.i18n.Get("happening.end") + " " + Models.i18n.Get("groupHappening." + type + ".title")).Bold() + "\n" +
				Models.i18n.Get("happening.winner.player", "coins", coins.ToString("N0").Bold(), "score", score.ToString("N0").Color("#01ADEF"), "place", place.ToString("N0").Bold());

			amount.text = coins.ToString("N0");

			// Places 1 to 3 get their own badge, and any other place, including 0 or negative,
			// shows topten. Badges are only switched on here, never off.
			if (place == 1) {
				first.SetActive(true);
			} else if (place == 2) {
				second.SetActive(true);
			} else if (place == 3) {
				third.SetActive(true);
			} else {
				topten.SetActive(true);
			}

			Sound.FEEDBACK.Play();
		}
	}
}
