/*
 * Reports that an NPC robbed an outpost. A localized ware phrase holding the amount is nested
 * inside the robbed message, and the defeat sound plays.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class OutpostRobbedFeedback : AbstractFeedback<OutpostRobbedEvent> {
		public Text message;


		public override AbstractFeedback InitFromEvent(OutpostRobbedEvent e) {
			SetData(e);

			return this;
		}

		private void SetData(OutpostRobbedEvent e) {
			message.text = Models.i18n.Get("outpostRobbed.feedback.text", "aggressor", Models.i18n.Get("npc").Bold().Color("#FFED02"),
				"wareType", Models.i18n.Get("outpost.tradeWare." + e.wareType, "num", e.amount.ToString().Bold().Color("#00AA3D")).Bold().Color("#01ADEF"));
			Sound.DEFEAT.Play();
		}
	}
}
