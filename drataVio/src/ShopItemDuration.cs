/*
 * Shop row for a time-limited item. Init fills icon, name, price and formatted duration from a
 * DurationItemModel, then UpdateState shows how long an owned copy still runs. HasAction is always
 * true, so the item can be bought again while active. Action runs BuyDurationItem on buyButton and
 * calls Refresh when it finishes. UpdateState cancels any earlier timer first, so repeated calls
 * never stack timers.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

using Utilities = drataVio.core.Utilities;

public class ShopItemDuration : AShopItem {

    public Image icon;
    public Text endDuration;
    public Text itemName;
    public Text duration;
    public Text price;
    public Button buyButton;

    private DurationItemModel _item;

    // Timer for item ending notification.
    private TimerController.Timer _timer;

    /// <summary>
    /// Must run before any other member, since every member reads _item.
    /// </summary>
    public ShopItemDuration Init(DurationItemModel item) {
        _item = item;

        icon.sprite = item.icon;
        itemName.text = item.name;
        price.text = item.price.ToString();
        duration.text = Utilities.FormatTime(item.duration);

        UpdateState();
        return this;
    }

    public override Sprite GetActionIcon() {
        return _item.icon;
    }

    public override bool HasAction() {
        return true;
    }

    public override string GetActionDescription() {
        return _item.description;
    }

    public override void Action() {
        scene.audio.Sound.BUTTON.Play();
        // Refresh re-shows the detail panel only while this row is selected.
        new BuyDurationItem(new ActionButton(buyButton), _item.type).Run(a => Refresh());
    }

    public void UpdateState() {
        // Cancel current timer
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        System.DateTime endTime;

        // We have an active item of this group
        if (Models.user.durationItems.TryGetValue(_item.type, out endTime)) {
            // Remaining time is measured against the server clock, so an end two hours after
            // App.ServerNow shows two hours.
            endDuration.text = Utilities.FormatTime(endTime.Subtract(App.ServerNow));
            endDuration.SetActive(true);
            // Ticks rewrite endDuration with the remaining seconds passed in by TimerController.
            _timer = TimerController.RegisterTimer(endTime, OnSecondTick, 1);

        // No items - hide time
        } else {
            endDuration.SetActive(false);
        }
    }

    private void OnSecondTick(double remaining) {
        endDuration.text = Utilities.FormatTime(remaining);
    }

    public DurationItemModel GetModel() {
        return _item;

    }
}
