/*
 * Lists the payment products as ShopItemCoins tiles and selects one when the page opens. While
 * enabled it listens for payment changes to rebuild the tiles, and for user or ad-preload changes
 * to refresh the coin ad. On enable it clicks one of the tiles already added through Pool, chosen
 * by a fixed priority.
 */
using merc.core.payment;
using drataVio.core;
using core.GoogleAdMob;
using drataVio.models;
using drataVio.models.payment;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPageCoins : MonoBehaviour
    {
        public ShopItemCoins itemPrefab;
        public LayoutGroup itemContainer;
        public AdsCoin adsCoin;

        private void OnEnable()
        {
            // The handlers are removed in OnDisable, so a hidden page does no rebuilding.
            ChangeEventSource<Payment>.Changed += Refresh;
            ChangeEventSource<User>.Changed += RefreshAds;
            AdMobPreloader.Changed += RefreshAds;
            PreSelectOneItem();
        }

        private void OnDisable()
        {
            ChangeEventSource<Payment>.Changed -= Refresh;
            ChangeEventSource<User>.Changed -= RefreshAds;
            AdMobPreloader.Changed -= RefreshAds;
        }

        private void Refresh()
        {
            List<ASealPaymentProductModel> products = scene.Controllers.payment.GetProducts();
            // First throws if no product reports IsBaseProduct, so the product list must contain
            // one.
            ASealPaymentProductModel baseProduct = products.First(p => p.IsBaseProduct());

            // The adder places one tile per product in list order, and every tile gets the same
            // base product.
            using (var adder = Pool.Adder(itemPrefab))
            {
                foreach (var product in products)
                {
                    adder.AddTo(itemContainer).SetData(product, baseProduct);
                }
            }
        }

        private void RefreshAds()
        {
            adsCoin.Refresh();
        }

        /// <summary>
        /// Performs click on item if it found in the list. Pass predicate to search item in the list of payment
        /// items.
        /// </summary>
        /// <param name="predicate">The predicate to find item.</param>
        /// <returns>true if item found and clicked, false otherwise.</returns>
        private bool ClickFirst(Func<ShopItemCoins, bool> predicate)
        {
            ShopItemCoins item = Pool.Get(itemPrefab).FirstOrDefault(predicate);
            if (item == null)
            {
                return false;
            }

            item.OnClick();
            return true;
        }

        /// <summary>
        /// Order of preference: the tile of the advertised offer when advOffer is a product offer,
        /// then the first tile labelled Expire, then Hot, then Famous, and finally the first tile.
        /// The early return on zero tiles keeps the final First from throwing.
        /// </summary>
        private void PreSelectOneItem()
        {
            if (Pool.Get(itemPrefab).Count == 0)
            {
                return;
            }

            Payment.ProductOffer productOffer = Models.payment.advOffer as Payment.ProductOffer;
            if (productOffer != null && ClickFirst(v => v.GetModel().GetProductID() == productOffer.productID))
            {
                return;
            }

            if (ClickFirst(v => v.GetModel().GetPaymentLabelType() == PaymentLabelType.Expire))
            {
                return;
            }

            if (ClickFirst(v => v.GetModel().GetPaymentLabelType() == PaymentLabelType.Hot))
            {
                return;
            }

            if (ClickFirst(v => v.GetModel().GetPaymentLabelType() == PaymentLabelType.Famous))
            {
                return;
            }

            Pool.Get(itemPrefab).First().OnClick();
        }
    }
}
