/*
 * Announces a new daily quest. Its icon and title come from the quest's constant definition, and
 * the timer text shows the time left until the quest ends, measured against server time.
 */
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class QuestDailyFeedback : AbstractFeedback<QuestDailyEvent> {
		public Image icon;
		public Text iconTimerText;
		public Text header;
		public Text description;
		public Text rewardText;
		public Text rewardSpacer;
		public Image rewardIcon;


		public override AbstractFeedback InitFromEvent(QuestDailyEvent e) {
			SetData(e.quest);

			return this;
		}

		private void SetData(User.UserQuest quest) {
			Constants.Quest con = quest.GetCon();
			icon.sprite = con.GetIcon();
			header.text = Models.i18n.Get("newQuest_name", "name", con.GetTitle());

			// Needs dtEnd to be set, since .Value on a null nullable throws. For example, an end
			// 90 seconds after ServerNow passes 90 to FormatTime.
			iconTimerText.text = Utilities.FormatTime((quest.dtEnd.Value - App.ServerNow).TotalSeconds);

			Sound.NEW_MESSAGE.Play();
		}
	}
}
