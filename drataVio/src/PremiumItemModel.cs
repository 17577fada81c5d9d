/*
 * Read-only view over a PremiumItem for the shop UI. Type, icon and coin price pass straight
 * through, and name and description are localized by appending the type to fixed i18n key
 * prefixes. isActive reports whether the user's premiumItems map holds the type.
 */
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

public class PremiumItemModel {

    private readonly PremiumItem _itemData;

    public PremiumItemModel(PremiumItem conItem) {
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
            return Models.i18n.Get("shop_items_premium_title_" + _itemData.type);
        }
    }

    public string description {
        get {
            return Models.i18n.Get("shop_items_premium_description_" + _itemData.type);
        }
    }

    public int price {
        get {
            return _itemData.coin;
        }
    }

    public bool isActive {
        get {
            return Models.user.premiumItems.ContainsKey(_itemData.type);
        }
    }
}
