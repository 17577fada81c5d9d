/*
 * Read-only view over a DurationItem for the shop UI. Type, icon, coin price and duration pass
 * straight through. Name and description are localized by appending the type to fixed i18n key
 * prefixes. isActive reports whether the user's durationItems map holds this type.
 */
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

public class DurationItemModel {

    private readonly DurationItem _itemData;

    public DurationItemModel(DurationItem conItem) {
        _itemData = conItem;
    }

    public string type {
        get {
            return _itemData.type;
        }
    }

    public Sprite icon {
        get {
            return _itemData.icon;
        }
    }

    public string name {
        get {
            return Models.i18n.Get("shop_items_duration_title_" + _itemData.type);
        }
    }

    public string description {
        get {
            return Models.i18n.Get("shop_items_duration_description_" + _itemData.type);
        }
    }

    public int price {
        get {
            return _itemData.coin;
        }
    }

    public int duration {
        get {
            return _itemData.duration;
        }
    }

    public bool isActive {
        get {
            return Models.user.durationItems.ContainsKey(_itemData.type);
        }
    }
}
