/*
 * Renders one skin in the shop and runs its buy or activate action. Init stores the SkinItemModel,
 * shows its image and effect bonuses, and sets the state visuals. UpdateState can be called again
 * whenever the user's skins change, because the model works out the state on each read. It stores
 * the highlight image and colors in inherited fields and applies the selection color from them.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopItemSkin : AShopItem
    {
        /// <summary>
        /// Text colors for bonuses the skin has and bonuses it lacks.
        /// </summary>
        private static readonly Color _active = new Color32(235, 235, 235, 255);
        private static readonly Color _inactive = new Color32(157, 157, 157, 255);

        public Image image;
        public Image activate;
        public RectTransform active;
        public Image buy;
        public Text buyCaption;
        public Image powerImage;
        public Image healthImage;
        public Image medEvacImage;
        public Text powerValue;
        public Text healthValue;
        public Text medEvacValue;
        public Material greyscaler;
        public Button buyButton;

        private SkinItemModel _item;

        /// <summary>
        /// An active skin has nothing left to do, so only bought or unbought skins offer an action.
        /// </summary>
        public override bool HasAction()
        {
            return _item.state != SkinItemState.ACTIVE;
        }

        public ShopItemSkin Init(SkinItemModel item)
        {
            _item = item;
            image.sprite = item.image;
            PrepareEffects(item.effects);
            UpdateState();
            return this;
        }

        /// <summary>
        /// Each effect value is read as a percentage number: 15 becomes 0.15 and P0 prints it as
        /// +15 with a percent sign. A missing key leaves the value at 0, so that row shows "--" in
        /// the inactive color with the greyscale material; any value at or below zero is shown the
        /// same way.
        /// </summary>
        public void PrepareEffects(Dictionary<string, double> effects)
        {
            double power;
            effects.TryGetValue("power.all", out power);
            powerImage.material = power > 0 ? null : greyscaler;
            powerValue.text = power > 0 ? "+" + (power * 0.01).ToString("P0") : "--";
            powerValue.color = power > 0 ? _active : _inactive;

            double health;
            effects.TryGetValue("health.all", out health);
            healthImage.material = health > 0 ? null : greyscaler;
            healthValue.text = health > 0 ? "+" + (health * 0.01).ToString("P0") : "--";
            healthValue.color = health > 0 ? _active : _inactive;

            double medEvac;
            effects.TryGetValue("medEvac", out medEvac);
            medEvacImage.material = medEvac > 0 ? null : greyscaler;
            medEvacValue.text = medEvac > 0 ? "+" + (medEvac * 0.01).ToString("P0") : "--";
            medEvacValue.color = medEvac > 0 ? _active : _inactive;
        }

        public void UpdateState()
        {
            SkinItemState state = _item.state;

            active.SetActive(state == SkinItemState.ACTIVE);
            activate.SetActive(state == SkinItemState.BOUGHT);
            buy.SetActive(state == SkinItemState.NOT_BOUGHT);
            buyCaption.text = _item.price.ToString("N0");

            // A bought skin highlights its activate image in blue; unbought and active skins use
            // the buy image and green.
            if (state == SkinItemState.BOUGHT)
            {
                highlightImage = activate;
                _selectedColor = SELECTION_BLUE;
                _defaultColor = DEFAULT_COLOR;
            }
            else
            {
                highlightImage = buy;
                _selectedColor = SELECTION_GREEN;
                _defaultColor = DEFAULT_COLOR;
            }

            // Applies the current selection right away so a state change does not keep the old
            // color.
            highlightImage.color = _selected ? _selectedColor : _defaultColor;
        }

        public override Sprite GetActionIcon()
        {
            return _item.image;
        }

        public override string GetActionDescription()
        {
            return _item.description;
        }

        public override string GetActionLabel()
        {
            return _item.state == SkinItemState.BOUGHT ? Models.i18n.Get("shop.skin.activate") : Models.i18n.Get("buy");
        }

        public override Color GetActionColor()
        {
            return _item.state == SkinItemState.BOUGHT ? SELECTION_BLUE : SELECTION_GREEN;
        }

        /// <summary>
        /// Does nothing for the active skin, not even the click sound. Otherwise it activates a
        /// bought skin or buys an unbought one by type, and Refresh runs when the action's callback
        /// fires.
        /// </summary>
        public override void Action()
        {
            var state = _item.state;
            if (state == SkinItemState.ACTIVE)
            {
                return;
            }

            scene.audio.Sound.BUTTON.Play();
            if (state == SkinItemState.BOUGHT)
            {
                new ActivateSkinItem(new ActionButton(buyButton), _item.type).Run(_ => Refresh());
            }
            else
            {
                new BuySkinItem(new ActionButton(buyButton), _item.type).Run(_ => Refresh());
            }
        }
    }
}
