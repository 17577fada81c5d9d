/*
 * Full-screen feedback window for the current advertised payment offer. HandleOfferPopup queues
 * the window through Feedback at most once per offer ID. While enabled, the window listens for
 * Payment changes and turns on the one sub-view (product, holiday or video) that matches the
 * offer's runtime type. It hides itself when there is no offer or the type is unknown. Clicking
 * the content opens the coin shop.
 */
using drataVio.core;
using scene;
using scene.audio;

namespace prefabs {

	public class PaymentOffers : FullscreenWindow {

		/// <summary>
		/// Static, so it outlives any single window; it starts at 0, and an offer whose ID is 0 is
		/// therefore treated as already shown.
		/// </summary>
		private static int lastShownOfferID;

		public PaymentProductOffer productOffer;
		public PaymentHolidayOffer holidayOffer;
		public PaymentVideoOffer videoOffer;

		////////////////////////////////////////////////////////////////////////

		public static void HandleOfferPopup() {
			// A null offer fails the type test, so offerID is never read on null. Example: after
			// offer 7 is queued, repeat calls do nothing until advOffer carries a different ID.
			if (!IsShowableOffer(drataVio.models.Models.payment.advOffer) || drataVio.models.Models.payment.advOffer.offerID == lastShownOfferID) {
				return;
			}

			lastShownOfferID = drataVio.models.Models.payment.advOffer.offerID;
			Feedback.AddPaymentOffer();
		}

		private static bool IsShowableOffer(drataVio.models.Payment.Offer offer) => offer is drataVio.models.Payment.ProductOffer || offer is drataVio.models.Payment.HolidayOffer || offer is drataVio.models.Payment.VideoOffer;

		////////////////////////////////////////////////////////////////////////

		private void OnEnable() => drataVio.models.ChangeEventSource<drataVio.models.Payment>.Changed += OnPaymentChanged;

		private void OnDisable() => drataVio.models.ChangeEventSource<drataVio.models.Payment>.Changed -= OnPaymentChanged;

		/// <summary>
		/// All three sub-views are switched off first, so at most one is active after the type
		/// check below.
		/// </summary>
		private void OnPaymentChanged() {
			productOffer.SetActive(false);
			holidayOffer.SetActive(false);
			videoOffer.SetActive(false);

			if (drataVio.models.Models.payment.advOffer == null) {
				Hide();
				return;
			}

			if (drataVio.models.Models.payment.advOffer is drataVio.models.Payment.ProductOffer) {
				productOffer.SetActive(true);
				productOffer.Refresh();
			}
			else if (drataVio.models.Models.payment.advOffer is drataVio.models.Payment.HolidayOffer) {
				holidayOffer.SetActive(true);
				holidayOffer.Refresh();
			}
			else if (drataVio.models.Models.payment.advOffer is drataVio.models.Payment.VideoOffer) {
				videoOffer.SetActive(true);
				videoOffer.Refresh();
			}
			else {
				Hide();
			}
		}


		public void OnContentClick() {
			Sound.BUTTON.Play();
			scene.ui.UiController.overlay.ShowCoinShop(false);
		}

		////////////////////////////////////////////////////////////////////////

		public override bool IsFeedback() => true;
	}

}
