/*
 * Shows a Halloween reward event by taking both the sprite and the feedback text from the reward
 * object itself, then plays the feedback sound.
 */
using drataVio.core.serverEvent;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class HalloweenRewardFeedback : AbstractFeedback<HalloweenRewardEvent> {
		public Text text;
		public Image image;


		public override AbstractFeedback InitFromEvent(HalloweenRewardEvent e) {
			Init(e);

			return this;
		}


		private void Init(HalloweenRewardEvent e) {
			image.sprite = e.reward.GetSprite();
			text.text = e.reward.GetFeedbackText();

			Sound.FEEDBACK.Play();
		}
	}
}
