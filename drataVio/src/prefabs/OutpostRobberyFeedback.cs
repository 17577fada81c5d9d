/*
 * Reports an NPC robbery of an outpost. The outpost is named by its ware-type title in blue and
 * the aggressor by the npc string in yellow, and the feedback sound plays.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class OutpostRobberyFeedback : AbstractFeedback<OutpostRobberyEvent> {
		public Text message;


		public override AbstractFeedback InitFromEvent(OutpostRobberyEvent e) {
			SetData(e);

			return this;
		}

		private void SetData(OutpostRobberyEvent e) {
			message.text = Models.i18n.Get("outpostRobbery.feedback.text", "aggressor", Models.i18n.Get("npc").Bold().Color("#FFED02"),
				"wareType", Models.i18n.Get("outpost.title." + e.wareType).Bold().Color("#01ADEF"));

			Sound.FEEDBACK.Play();
		}
	}
}
