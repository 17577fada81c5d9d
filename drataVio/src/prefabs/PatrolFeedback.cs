/*
 * Handles a transport patrol event. It first marks the matching transport in Models.map with a
 * patrol police incident, then shows the lost ware amount in red and plays the defeat sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class PatrolFeedback : AbstractFeedback<TransportPatrolEvent> {
		public Text text;

		public override AbstractFeedback InitFromEvent(TransportPatrolEvent e) {
			SetData(e.wareType, e.amount);
			return this;
		}

		private void SetData(string wareType, int amount) {
			// Changes shared map state, not just this view; the transport is looked up by the ware
			// type.
			Models.map.transports[wareType].SetPoliceIncident("patrol");
			text.text = Models.i18n.Get("feedback.message.patrol", "loss",
				Models.i18n.Get("outpost.tradeWare." + wareType, "num", amount).Bold().Color("#C35F5F"));

			Sound.DEFEAT.Play();
		}
	}
}
