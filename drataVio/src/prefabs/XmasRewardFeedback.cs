/*
 * Shows a Christmas reward event by taking the sprite and the feedback text from the reward object
 * itself, then plays the feedback sound.
 */
using drataVio.core.serverEvent;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class XmasRewardFeedback : AbstractFeedback<XmasRewardEvent> {
		public Text text;
		public Image image;


		public override AbstractFeedback InitFromEvent(XmasRewardEvent e) {
			Init(e);

			return this;
		}

		private void Init(XmasRewardEvent e) {
			image.sprite = e.reward.GetSprite();
			text.text = e.reward.GetFeedbackText();

			Sound.FEEDBACK.Play();
		}
	}
}
