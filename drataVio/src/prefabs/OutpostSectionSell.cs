/*
 * Sale panel for one ware type. It shows the stock held, the current trade price, the price's
 * deviation from the configured average and the boosted total the stock would fetch, and it runs
 * the sell action. Ware icon sprites are indexed by asset name on the first Refresh, so sprite
 * names must match the ware-type keys. A sale is refused up front when money is near its cap, and
 * after a sale any unsold remainder triggers a dialog.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostSectionSell : AOutpostSection
    {
        /// <summary>
        /// Text colors for a price above the average (green) and below it (red).
        /// </summary>
        private static readonly Color _positive = new Color32(0, 170, 61, 255);
        private static readonly Color _negative = new Color32(195, 95, 95, 255);

        public Text sellMessage;
        public Text stored;
        public Image resourceIcon;
        public Text price;
        public Text ratio;
        public Text total;
        public Image tendency;
        public Sprite tendencyUp;
        public Sprite tendencyDown;
        public Button btnSell;
        public Sprite[] resources;

        /// <summary>
        /// Built lazily from resources, keyed by sprite name; a duplicate name keeps the last
        /// sprite.
        /// </summary>
        private Dictionary<string, Sprite> _resources;

        private void Init()
        {
            // Runs only once; later calls find the dictionary already built.
            if (_resources == null)
            {
                _resources = new Dictionary<string, Sprite>(resources.Length);
                foreach (var resource in resources)
                {
                    _resources[resource.name] = resource;
                }
            }
        }

        protected override void Refresh()
        {
            Init();

            var wares = Models.town.wares[_type];
            var tradePrice = Models.all.tradePrices[_type];
            // Relative deviation of the current price from the configured average. A positive
            // value means above average; exactly zero hides both the ratio label and the tendency
            // arrow.
            var ratio = tradePrice / Models.con.tradeWares[_type].average - 1.0;

            sellMessage.text = Models.i18n.Get("outpost.sell.message",
                "tradeWare", Models.i18n.Get("outpost.tradeWare." + _type,
                    "num", wares.ToString("N0").Color("#01ADEF")));
            stored.text = wares.ToString("N0");
            resourceIcon.sprite = _resources[_type];
            price.text = Models.all.FormatTradePrice(_type);

            var visibility = true;
            if (ratio > 0)
            {
                // P2 formatting already prints a minus for negative values, so only the positive
                // branch adds a sign.
                this.ratio.text = "+" + ratio.ToString("P2");
                this.ratio.color = _positive;
                tendency.sprite = tendencyUp;
            }
            else if (ratio < 0)
            {
                this.ratio.text = ratio.ToString("P2");
                this.ratio.color = _negative;
                tendency.sprite = tendencyDown;
            }
            else
            {
                visibility = false;
            }
            this.ratio.SetActive(visibility);
            tendency.SetActive(visibility);
            // Floor of stock times price times sales boost. For example, 10 units at price 3 with
            // a 1.25 boost gives 37.5, shown as 37.
            total.text = Math.Floor(wares * tradePrice * Models.user.GetSalesBoostFactor()).ToString("N0");

            // With nothing stored, the button stays visible but cannot be pressed.
            btnSell.interactable = wares > 0;
            btnSell.SetActive(false);
            btnSell.SetActive(true);
        }

        public void OnSellButtonClick()
        {
            // prevent overflowing
            var cur = Models.town.wares.money;
            var add = Models.all.tradePrices[_type] * Models.user.GetSalesBoostFactor();
            // Adds one unit's boosted price to the current money and compares the sum with the
            // money cap. If the sum reaches the cap, the storage-full notice is shown instead of
            // selling.
            if (cur + add >= Models.town.maxWares.money)
            {
                Town.ShowStorageFull("money");
                return;
            }

            // Stock before the sale, kept so the callback can work out how many units were sold.
            var old = Models.town.wares[_type];

            var action = new SellTradeWare(
                new drataVio.core.actions.ActionButton(btnSell),
                _type);
            action.Run(r =>
            {
                Sound.TRANSFER_WARES.Play();

                var now = Models.town.wares[_type];
                // Stock is re-read after the action. A non-zero remainder reports the units sold
                // (old minus now) against the units held before: 100 held with 30 left reads 70 of
                // 100.
                if (now > 0)
                {
                    // some goods remained unsold
                    ShowStorageFullMessage(old - now, old);
                }
            });
        }

        /// <summary>
        /// Partial-sale dialog that names the money depot as the limiting building.
        /// </summary>
        private void ShowStorageFullMessage(int wares, int maxWares)
        {
            Dialog.Ok(
                Models.i18n.Get("town.storage.full.title"),
                Models.i18n.Get("outpost.sell.partial",
                    "wares", wares.ToString("N0"),
                    "maxWares", maxWares.ToString("N0"),
                    "wareType", Models.i18n.Get(_type),
                    "depotType", Models.i18n.Get("building.moneyDepot.name")));
        }
    }
}
