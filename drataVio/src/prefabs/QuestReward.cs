/*
 * Reward box of a quest row. SetData remembers the quest ID and sets the caption, claim button,
 * icon and amount according to whether the quest is completed. Clicking the box opens a dialog
 * that describes the reward, which is looked up again from the quest config by the stored ID.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using models.types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace prefabs {

	public class QuestReward : MonoBehaviour, IPointerClickHandler {

		public Image icon;
		public Text caption;
		public Text amount;
		public Button claimButton;

		int _questID;


		public void SetData(User.UserQuest quest) {
			Reward reward = quest.GetCon().reward;
			_questID = quest.questID;

			SetCaption(quest.completed);
			SetButton(quest.completed);
			SetIcon(reward.GetSprite(), quest.completed);
			SetAmount(reward);
		}

		private void SetCaption(bool questCompleted) => caption.text = questCompleted ? Models.i18n.Get("questReward.claim") : Models.i18n.Get("questReward.caption");

		private void SetAmount(Reward reward) {
			var txt = reward.GetFormattedAmount();
			// Rewards of class other and type elite show no amount text.
			if (reward.clazz == "other" && reward.type == "elite") {
				txt = "";
			}
			amount.text = txt;
		}

		private void SetIcon(Sprite sprite, bool raycastEnabled) {
			icon.sprite = sprite;
			// The icon is a raycast target only while the quest is incomplete, so only then can a
			// click on it reach OnPointerClick.
			icon.raycastTarget = !raycastEnabled;
		}

		private void SetButton(bool enabled) => claimButton.SetActive(enabled);


		public void OnPointerClick(PointerEventData eventData) {
			var txt = Models.i18n.Get("questReward.youGet") + " " + GetDescription(Models.con.quests[_questID].reward);
			Dialog.Show(Models.i18n.Get("questReward.caption"), txt, Models.i18n.Get("close"), null, null, null, null);
		}

		private static string GetDescription(Reward reward) {
			var formattedAmount = reward.GetFormattedAmount();
			// A reward with no formatted amount is described by its caption alone. Money is
			// written as the whole amount with a dollar sign; for example, 1500 gives 1,500 $.
			// Every other reward is amount then caption.
			if (formattedAmount == string.Empty) {
				return reward.GetCaption();
			}

			if (reward.clazz == "resource" && reward.type == "money") {
				return reward.amount.ToString("N0") + " $";
			}

			return formattedAmount + " " + reward.GetCaption();
		}
	}

}
