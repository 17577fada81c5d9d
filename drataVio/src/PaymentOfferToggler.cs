/*
 * Shows an offer button with a live countdown while the payment model holds an offer. On each
 * Payment.Changed event the button is hidden if there is no offer. Otherwise any running timer is
 * replaced by one that ends at the offer's end time, and the countdown text is set right away so
 * it is not blank before the first tick.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

public class PaymentOfferToggler : MonoBehaviour {
    public Button offerButton;
    public Text offerCountdown;

    private TimerController.Timer _timer;


    private void OnEnable() {
        offerButton.SetActive(false);
        Payment.Changed += OnPaymentChanged;
    }


    private void OnDisable() {
        Payment.Changed -= OnPaymentChanged;
    }


    private void OnPaymentChanged() {
        if ( Models.payment.advOffer == null ) {
            offerButton.SetActive(false);
            return;
        }

        var offer = Models.payment.advOffer;

        if ( _timer != null ) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        offerCountdown.text = Utilities.FormatTime(offer.dtEnd.Subtract(App.ServerNow));
        _timer = TimerController.RegisterTimer(offer.dtEnd, OnTick, 1);

        offerButton.SetActive(true);
    }


    private void OnTick(double remaining) {
        offerCountdown.text = Utilities.FormatTime(remaining);
    }


    public void OnOfferButtonClick() {
        Sound.BUTTON.Play();
        scene.ui.UiController.overlay.ShowCoinShop(false);
    }
}
