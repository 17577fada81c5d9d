/*
 * Ribbon over a coin product, chosen by its PaymentLabelType. None hides it; Best, Famous, Hot and
 * Collection show a fixed localized uppercase text on gold, red or blue. Expire shows a countdown
 * on red, driven by a TimerController timer registered for the end date that calls
 * OnExpireSecondTick. SetData and OnDisable both deregister any earlier timer, so reusing or
 * hiding the label stops the old countdown.
 */
using System;
using merc.core.payment;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.models.payment;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoinsLabel : MonoBehaviour {
    
    private static readonly Color HIGHLIGHT_BLUE = new Color32(47, 125, 202, 255);
    private static readonly Color HIGHLIGHT_RED = new Color32(220, 0, 0, 255);
    private static readonly Color HIGHLIGHT_GOLD = new Color32(222, 136, 0, 255);

    public Image background;
    public Text text;

    private TimerController.Timer _timer;

    public void SetData(ASealPaymentProductModel product) {
        // Cleared first so switching a reused label from Expire to another type does not leave the
        // countdown writing over the new text.
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }
        
        switch (product.GetPaymentLabelType()) {
            case PaymentLabelType.None:
                gameObject.SetActive(false);
                return;
            case PaymentLabelType.Best:
                ShowAsBest();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Famous:
                ShowAsFamous();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Hot:
                ShowAsHot();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Collection:
                ShowAsCollection();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Expire:
                // The Expire label needs an expiry date; a null one makes Value throw
                // InvalidOperationException.
                ShowAsExpire(product.GetExpire().Value);
                gameObject.SetActive(true);
                break;
        }
    }

    private void OnDisable() {
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }
    }
    
    private void ShowAsBest() {
        background.color = HIGHLIGHT_GOLD;
        text.text = Models.i18n.Get("bestPrice").ToUpper();
    }
    
    private void ShowAsCollection() {
        background.color = HIGHLIGHT_BLUE;
        text.text = Models.i18n.Get("activeCollection").ToUpper();
    }

    private void ShowAsFamous() {
        background.color = HIGHLIGHT_GOLD;
        text.text = Models.i18n.Get("famous").ToUpper();
    }

    private void ShowAsHot() {
        background.color = HIGHLIGHT_RED;
        text.text = Models.i18n.Get("hot").ToUpper();
    }

    private void ShowAsExpire(DateTime endDate) {
        background.color = HIGHLIGHT_RED;

        // Draws the remaining time at once instead of waiting for the first tick: an end 90
        // seconds after App.ServerNow passes 90 to the formatter.
        var totalSecondsTillEnd = (endDate - App.ServerNow).TotalSeconds;
        OnExpireSecondTick(totalSecondsTillEnd);
        _timer = TimerController.RegisterTimer(endDate, OnExpireSecondTick, 1);
    }

    private void OnExpireSecondTick(double totalSecondsTillEnd) {
        var format = Utilities.FormatTime(totalSecondsTillEnd);
        // The text is only assigned when the formatted value differs from what is shown.
        if (format != text.text) {
            text.text = format;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
