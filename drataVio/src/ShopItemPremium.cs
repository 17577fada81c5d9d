/*
 * Shop row for a permanent premium item. Init fills icon, name and price from a PremiumItemModel,
 * and UpdateState swaps the price for the active label once the user owns the type. HasAction and
 * Action both check isActive, so an owned item gets no buy button in the detail view and a stray
 * call does nothing. A purchase runs BuyPremiumItem on buyButton and then calls Refresh.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using scene.audio;
using scene.storage;
using scene.ui;

public class ShopItemPremium : AShopItem {

    public Image icon;
    public Text itemName;
    public Text price;
    public GameObject priceContainer;
    public Text txtActive;
    public Button buyButton;

    private PremiumItemModel _item;

    public override bool HasAction() {
        return !_item.isActive;
    }

    public ShopItemPremium Init(PremiumItemModel item) {
        _item = item;

        icon.sprite = item.icon;
        itemName.text = item.name;
        price.text = item.price.ToString();

        UpdateState();
        return this;
    }

    public override Sprite GetActionIcon() {
        return _item.icon;
    }

    public override string GetActionDescription() {
        return _item.description;
    }

    public override void Action() {
        if (_item.isActive) {
            return;
        }

        Sound.BUTTON.Play();
        new BuyPremiumItem(new ActionButton(buyButton), _item.type).Run(a => Refresh());
    }

    public void UpdateState() {
        var active = _item.isActive;
        priceContainer.SetActive(!active);
        txtActive.SetActive(active);
    }
}
