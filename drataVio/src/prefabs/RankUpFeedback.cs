/*
 * Announces a new rank: the rank sprite, the localized rank name, a message with the user's name
 * and a reward line. It activates its own object, then plays the victory sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class RankUpFeedback : AbstractFeedback<RankUpEvent> {
		public Image rankIcon;
		public Text header;
		public Text text;
		public Text reward;


		public override AbstractFeedback InitFromEvent(RankUpEvent e) {
			SetData(e.newRank);

			return this;
		}

		private void SetData(int newRank) {
			rankIcon.sprite = Models.con.GetRankSprite(newRank);
			// The rank name key is "rank_" plus the number, for example rank_3.
			header.text = Models.i18n.Get("rankUp.header", "rank", Models.i18n.Get("rank_" + newRank));
			text.text = Models.i18n.Get("rankUp.message", "name", Models.user.name);
			// The trooper count is 20 per rank, so rank 3 shows "x 60".
			reward.text = Models.i18n.Get("questReward.caption") + ": " + Models.i18n.Get("trooper") + " x " + (20 * newRank) + " " + Models.i18n.Get("nowInInventory");

			gameObject.SetActive(true);
			Sound.VICTORY.Play();
		}
	}
}
