/*
 * Fills one inventory row from a reward and consumes it on click. SetData decides from the
 * reward's clazz whether it can be used now. Usable choice rewards also show a selection panel,
 * and the pick in that panel becomes the consume argument. An avatar-item choice that cannot be
 * used keeps the use button, and consuming it sends "-1" to take coins instead; other unusable
 * rewards hide the button and show a reason. IsUsable and GetNotUsableText throw for clazz values
 * they do not list.
 */
namespace prefabs.inventory {
    using System;
    using System.Linq;
    using drataVio.core;
    using drataVio.core.actions;
    using drataVio.models;
    using drataVio.models.types;
    using scene.audio;
    using ui.overlay.animated;
    using UnityEngine;
    using UnityEngine.UI;
    using Reward = models.types.Reward;

    public class InventoryItemEntry : MonoBehaviour {
        public Image icon;
        public Text charges;
        public Text caption;
        public Text description;
        public Button useButton;
        public Text useButtonText;
        public Text notUsableText;
        public SelectionBikeItem selectionBikeItem;
        public SelectionBuilding selectionBuilding;
        public SelectionAvatarItem selectionAvatarItem;

        /// <summary>
        /// Reward currently shown; every helper below reads its clazz and type.
        /// </summary>
        private Reward _item;

        public void SetData(Reward item) {
            _item = item;

            icon.sprite = _item.GetSprite();
            charges.text = _item.GetFormattedAmount();
            caption.text = GetText();
            description.text = _item.GetDescription();

            // All selection panels are hidden first so that a panel from an earlier SetData call
            // does not stay visible.
            selectionBikeItem.SetActive(false);
            selectionBuilding.SetActive(false);
            selectionAvatarItem.SetActive(false);

            if (IsUsable()) {
                useButtonText.text = GetButtonText();
                useButton.SetActive(true);
                notUsableText.SetActive(false);
                // Each selection panel falls back to its first option, so it relies on the
                // non-empty option list that IsUsable just confirmed.
                switch (_item.clazz) {
                    case "constructionTime":
                        selectionBuilding.SetActive(true);
                        selectionBuilding.SetData(Inventory.GetConstructionTimeOptions());
                        break;
                    case "bikeItemChoice":
                        selectionBikeItem.SetActive(true);
                        selectionBikeItem.SetData(Inventory.GetBikeItemChoiceOptions(_item.type));
                        break;
                    case "avatarItemChoice":
                        selectionAvatarItem.SetActive(true);
                        selectionAvatarItem.SetData(Inventory.GetAvatarItemChoiceOptions(_item.type));
                        break;
                }
            } else {
                //hide use button and show reason why the item is not usable
                //if the user can compensate with coins (at the moment only for avatar item choices) the button will be visible
                if (HasCoinCompensation()) {
                    useButtonText.text = GetButtonText();
                    useButton.SetActive(true);
                    notUsableText.SetActive(false);
                    // The description is replaced to explain that every avatar item is already
                    // owned.
                    description.text = Models.i18n.Get("inventory_allAvatarItemsOwned");
                } else {
                    useButton.SetActive(false);
                    notUsableText.text = GetNotUsableText();
                    notUsableText.SetActive(true);
                }
            }
        }

        string GetText() {
            // A duration item already active for the user also shows its remaining time, computed
            // as the stored end minus the server clock.
            if (_item.clazz == "durationItem" && Models.user.durationItems.ContainsKey(_item.type)) {
                return _item.GetCaption() + " (" + Models.user.durationItems[_item.type].Subtract(drataVio.App.ServerNow).FormatTime() + ")";
            }
            return _item.GetCaption();
        }

        string GetNotUsableText() {
            switch (_item.clazz) {
                case "avatarItemChoice":
                    return Models.i18n.Get("inventory_allAvatarItemsOwned");
                case "bikeItemChoice":
                    return Models.i18n.Get("inventory_allBikeItemsOwned");
                case "constructionTime":
                    return Models.i18n.Get("inventory_noConstruction");
                case "production": {
                        // For "all", the first ware whose stock plus maximum production exceeds
                        // its storage is named; First finds one because IsUsable failed the same
                        // test for this reward.
                        string ware = _item.type == "all" ? WareTypes.ALL.First(v => Models.town.wares[v] + Models.town.maxProduction[v] > Models.town.maxWares[v]) : _item.type;
                        // Money is stored in the money depot; other wares map to a building
                        // through WARETYPE_TO_SHOP.
                        string building = ware == "money" ? "moneyDepot" : Constants.Outpost.WARETYPE_TO_SHOP[ware];
                        return Models.i18n.Get("inventory_fullStorage", "depot", Models.i18n.Get("building." + building + ".name"));
                }
                case "resource":
                    return Models.i18n.Get("inventory_fullStorage", "depot", Models.i18n.Get("building.moneyDepot.name"));
                case "units":
                    return Models.i18n.Get("inventory_fullUnits");
            }
            throw new InvalidOperationException("unsupported clazz = " + _item.clazz);
        }

        string GetButtonText() {
            return Models.i18n.Get("use");
        }

        bool HasCoinCompensation() {
            return _item.clazz == "avatarItemChoice";
        }

        bool IsUsable() {
            Town town = Models.town;

            switch (_item.clazz) {
                case "production":
                    if (_item.type == "all") {
                        // A production reward is usable only if a full round of production still
                        // fits in storage; e.g. 80 stored plus 30 production against a capacity of
                        // 100 gives 110 and blocks it. "all" requires this for every ware.
                        return WareTypes.ALL.All(v => town.wares[v] + town.maxProduction[v] <= town.maxWares[v]);
                    }
                    return town.wares[_item.type] + town.maxProduction[_item.type] <= town.maxWares[_item.type];

                case "resource":
                    // Coins are always accepted; other resources need at least one free unit of
                    // storage.
                    if (_item.type == "coin") {
                        return true;
                    }
                    return town.maxWares[_item.type] - town.wares[_item.type] > 0;

                case "units":
                    // Usable while a battle unit can be recruited or the next unit count is above
                    // zero.
                    return UnitClass.BATTLE.GetRecruitableUnitCount() > 0 ||
                           UnitClass.BATTLE.GetNextUnitCount() > 0;

                case "durationItem":
                    return true;

                case "constructionTime":
                    return Inventory.GetConstructionTimeOptions().Any();

                case "bikeItemChoice":
                    return Inventory.GetBikeItemChoiceOptions(_item.type).Any();

                case "avatarItemChoice":
                    return Inventory.GetAvatarItemChoiceOptions(_item.type).Any();

                case "other":
                    return true;
            }
            throw new InvalidOperationException("IsButtonActive - clazz = " + _item.clazz);
        }
        
        public void OnConsumeClick() {
            Sound.BUTTON.Play();
            Consume();
        }

        string GetConsumeArgs() {
            switch (_item.clazz) {
                case "avatarItemChoice":
                    // IsUsable is evaluated again at click time, so the choice between coins and
                    // the selected item follows the current state.
                    if (!IsUsable()) { // set -1 if user wants to compensate this reward with coins
                        return "-1";
                    } else {
                        return selectionAvatarItem.GetConsumeArgs();
                    }
                case "bikeItemChoice":
                    return selectionBikeItem.GetConsumeArgs();

                case "constructionTime":
                    return selectionBuilding.GetConsumeArgs();
            }
            // Other clazz values send an empty argument.
            return "";
        }

        void Consume() {
            var action = new ConsumeInventoryItem(
                new ActionButton(useButton),
                _item,
                GetConsumeArgs()
            );

            action.Run(itemConsumedResult => {
                // A result that removed no charges is reported in a dialog, and no reward
                // animation plays.
                if (itemConsumedResult.deltaCharges <= 0) {
                    Dialog.Ok(Models.i18n.Get("inventory_notConsumable_title"), Models.i18n.Get("inventory_notConsumable_title"));
                    return;
                }
                
                AnimatedOverlay.Show(itemConsumedResult);

            });

        }

        
    }
}
