/*
 * Wraps a configured skin entry and works out its shop state from the user's skins map on every
 * read, so the value follows user changes without rebuilding the model.
 */
using drataVio.models;
using System.Collections.Generic;
using UnityEngine;
using Constants = drataVio.models.Constants;

namespace prefabs
{
    public class SkinItemModel
    {
        private readonly Constants.SkinItem _itemData;

        public SkinItemModel(Constants.SkinItem conItem)
        {
            _itemData = conItem;
        }

        public string type
        {
            get { return _itemData.type; }
        }

        public Sprite image
        {
            get { return _itemData.image; }
        }

        public string description
        {
            // The localization key is the fixed prefix followed by the skin type.
            get { return Models.i18n.Get("shop_items_skins_description_" + _itemData.type); }
        }

        public int price
        {
            get { return _itemData.coin; }
        }

        public Dictionary<string, double> effects
        {
            get { return _itemData.effects; }
        }

        public SkinItemState state
        {
            // The user map holds an active flag for each owned skin: true means ACTIVE, a key
            // present with false means BOUGHT, and a missing key means NOT_BOUGHT.
            get
            {
                bool isActive;
                bool hasActive = Models.user.skinItems.TryGetValue(_itemData.type, out isActive);
                if (isActive)
                {
                    return SkinItemState.ACTIVE;
                }
                else if (hasActive)
                {
                    return SkinItemState.BOUGHT;
                }
                return SkinItemState.NOT_BOUGHT;
            }
        }
    }
}
