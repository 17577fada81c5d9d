/*
 * Shows a TransportBlockEvent with the same outpostRobbery.feedback.text message, NPC aggressor
 * and ware title as OutpostRobberyFeedback, but plays the defeat sound instead.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class TransportBlockFeedback : AbstractFeedback<TransportBlockEvent> {
		public Text message;


		public override AbstractFeedback InitFromEvent(TransportBlockEvent e) {
			SetData(e);

			return this;
		}

		private void SetData(TransportBlockEvent e) {
			message.text = Models.i18n.Get("outpostRobbery.feedback.text", "aggressor", Models.i18n.Get("npc").Bold().Color("#FFED02"),
				"wareType", Models.i18n.Get("outpost.title." + e.wareType).Bold().Color("#01ADEF"));

			Sound.DEFEAT.Play();
		}
	}
}
