/*
 * Announces a quest by showing the icon and title from its constant definition, then plays the
 * new-message sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine.UI;

namespace prefabs {
	public sealed class QuestFeedback : AbstractFeedback<QuestEvent> {
		public Image icon;
		public Text header;

		public override AbstractFeedback InitFromEvent(QuestEvent e) {
			SetData(e.quest);

			return this;
		}

		private void SetData(User.UserQuest quest) {
			Constants.Quest con = quest.GetCon();
			icon.sprite = con.GetIcon();
			header.text = con.GetTitle();

			Sound.NEW_MESSAGE.Play();
		}
	}
}
