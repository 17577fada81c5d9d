/*
 * Shows the Christmas stars gained from an event and how many more the user still needs, based on
 * the user's xmasEvent model. Once none are needed, a ready message replaces the count.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class XmasTokenFeedback : AbstractFeedback<XmasTokenEvent> {
		/// <summary>
		/// Chooses which singular wording GetStarsText uses for a count of one.
		/// </summary>
		private enum StarsType {
			ARTICLE,
			NUMBER
		}

		public Text text;


		public override AbstractFeedback InitFromEvent(XmasTokenEvent e) {
			SetData(e);

			return this;
		}

		private void SetData(XmasTokenEvent e) {
			// For example, starsNeeded 10 and stars 7 gives 3, a plural needed text. A result of 0
			// or below shows the ready message.
			int needed = Models.user.xmasEvent.starsNeeded - Models.user.xmasEvent.stars;
			string neededText;

			if (needed > 0) {
				neededText = Models.i18n.Get("xmasEvent.needed", "needed", GetStarsText(needed, StarsType.NUMBER));
			} else {
				neededText = Models.i18n.Get("xmasEvent.ready");
			}

			text.text = Models.i18n.Get("xmasEvent.text", "title",
				Models.i18n.Get("xmasEvent.title").Bold(),
				"stars",
				GetStarsText(e.xmasStars, StarsType.ARTICLE),
				"needed",
				neededText);

			Sound.FEEDBACK.Play();
		}

		/// <summary>
		/// Only a count of exactly 1 is singular, with an article form for gained stars and a
		/// number form for needed ones. Any other count, including 0, uses the plural with num.
		/// </summary>
		private string GetStarsText(int num, StarsType starsType) {
			if (num == 1) {
				return starsType == StarsType.ARTICLE ? Models.i18n.Get("xmasEvent.stars.article") : Models.i18n.Get("xmasEvent.stars.number.sg");
			}

			return Models.i18n.Get("xmasEvent.stars.number.pl", "num", num);
		}
	}
}
