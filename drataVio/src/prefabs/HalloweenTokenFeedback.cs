/*
 * Shows the spider, bat and pumpkin counts from a HalloweenTokenEvent, each colored #01ADEF, then
 * plays the feedback sound.
 */
using drataVio.core.serverEvent;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class HalloweenTokenFeedback : AbstractFeedback<HalloweenTokenEvent> {
		public Text spiders;
		public Text bats;
		public Text pumpkins;

		public override AbstractFeedback InitFromEvent(HalloweenTokenEvent e) {
			SetData(e);

			return this;
		}

		private void SetData(HalloweenTokenEvent e) {
			// N0 formats by the current culture, so 1234 shows as 1,234 in English.
			spiders.text = e.halloweenSpider.ToString("N0").Color("#01ADEF");
			bats.text = e.halloweenBat.ToString("N0").Color("#01ADEF");
			pumpkins.text = e.halloweenPumpkin.ToString("N0").Color("#01ADEF");

			Sound.FEEDBACK.Play();
		}
	}
}
