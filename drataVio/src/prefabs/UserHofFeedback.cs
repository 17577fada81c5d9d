/*
 * Shows a UserHofEvent: a message from the event's message ID with the coins, the coin amount, one
 * place badge and the victory sound. Unlike the group version, SetData is public and can be called
 * directly.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class UserHofFeedback : AbstractFeedback<UserHofEvent> {
		public Text message;
		public Text amount;

		public GameObject first;
		public GameObject second;
		public GameObject third;
		public GameObject topten;


		public override AbstractFeedback InitFromEvent(UserHofEvent e) {
			SetData(e.place, e.coins, e.messageID);
			return this;
		}

		public void SetData(int place, int coins, string msg) {
			message.text = Models.i18n.Get(msg, "coins", coins);
			amount.text = coins.ToString("N0");

			// Places 1 to 3 get their own badge and any other place shows topten. Badges are never
			// turned off here.
			if (place == 1) {
				first.SetActive(true);
			} else if (place == 2) {
				second.SetActive(true);
			} else if (place == 3) {
				third.SetActive(true);
			} else {
				topten.SetActive(true);
			}

			Sound.VICTORY.Play();
		}
	}
}
