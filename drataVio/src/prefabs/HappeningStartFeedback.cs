/*
 * Announces a started happening with a bold heading, a description chosen by type, and the event's
 * end time in local short date and time, then plays the feedback sound.
 */
using System;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class HappeningStartFeedback : AbstractFeedback<HappeningStartEvent> {
		public Text message;


		public override AbstractFeedback InitFromEvent(HappeningStartEvent e) {
			SetData(e.type, e.dtEnd);

			return this;
		}

		private void SetData(string type, DateTime dtEnd) {
			// ToLocalTime treats an Unspecified DateTime kind as UTC.
			message.text = Models.i18n.Get("happening.started").Bold() + "\n" + Models.i18n.Get("happening." + type + ".description") +
				" " + Models.i18n.Get("happening.end") + " " + dtEnd.ToLocalTime().ToString("g").Bold().Color("#01ADEF");

			Sound.FEEDBACK.Play();
		}
	}
}
