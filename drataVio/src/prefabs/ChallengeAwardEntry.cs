/*
 * Shows a reward's icon and amount, and shows "?" when the amount is -1.
 */
using UnityEngine;
using UnityEngine.UI;
using models.types;

namespace prefabs
{
	public class ChallengeAwardEntry : MonoBehaviour
	{
		public Image iconImage;
		public Text amountText;

		public void SetData(Reward reward)
		{
			amountText.text = reward.amount == -1 ? "?" : reward.GetFormattedAmount();
			iconImage.sprite = reward.GetSprite();
		}
	}
}
