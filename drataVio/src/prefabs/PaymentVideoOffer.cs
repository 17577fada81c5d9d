/*
 * Video-offer panel. Refresh shows the offer's maximum bonus percent and a two-line text:
 * remaining time, then the bonus and ad-free wording. It then registers a timer that runs to the
 * offer's end and rewrites only the remaining-time line on each tick. The timer is deregistered
 * before each new registration and on disable, so the panel holds at most one.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

	public class PaymentVideoOffer : MonoBehaviour {

		public Text percent;
		public Text text;


		TimerController.Timer _timer;
		const string HIGHLIGHT_COLOR = "#01AEDFFF";


		private void OnDisable() {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		public void Refresh() {
			var offer = drataVio.models.Models.payment.advOffer as drataVio.models.Payment.VideoOffer;

			percent.text = offer.maxBonus + "%";

			// Drops the earlier timer so that repeated Refresh calls leave no older callback
			// writing into the text.
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}

			// The first remaining time is dtEnd minus server time, so the text is correct before
			// the first tick.
			var remainingText = drataVio.models.Models.i18n.Get("payment.special.text.remaining", "remaining", Utilities.FormatTime(offer.dtEnd.Subtract(drataVio.App.ServerNow)).Color(HIGHLIGHT_COLOR));
			var bonusText = drataVio.models.Models.i18n.Get("payment.video.text.bonus", "bonus", drataVio.models.Models.i18n.Get("payment.special.bonus", "percent", offer.maxBonus + "%").Color(HIGHLIGHT_COLOR), "adFree", drataVio.models.Models.i18n.Get("adFree").Color(HIGHLIGHT_COLOR));
			text.text = remainingText + "\n" + bonusText;

			// bonusText is captured once and never changes; each tick rebuilds only the remaining
			// line from the seconds it is given.
			_timer = TimerController.RegisterTimer(offer.dtEnd, remainingSeconds => {
				remainingText = drataVio.models.Models.i18n.Get("payment.special.text.remaining", "remaining", Utilities.FormatTime(remainingSeconds).Color(HIGHLIGHT_COLOR));
				text.text = remainingText + "\n" + bonusText;
			});
		}

	}


}
