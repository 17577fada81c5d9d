/*
 * Payment controller for the Facebook canvas. Construction asks FacebookHelper for the user's
 * currency, and only after that request settles does it subscribe to Payment model changes. Each
 * Payment change rebuilds the product list by pairing server products with configured payment
 * items, resolves the one-time initialization promise, and runs the offer popup check. Purchases
 * open the Facebook canvas pay dialog with a URL carrying game, user, offer, currency and product,
 * guarded by a flag so only one runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using drataVio;
using drataVio.core;
using drataVio.core.payment;
using drataVio.models;
using drataVio.models.payment;
using prefabs;
using RSG;
using UnityEngine;
using scene.payment;

namespace merc.core.payment
{
    public class FacebookPaymentController : IPaymentController
    {
        private List<ASealPaymentProductModel> _products;
        private string _userCurrency;
        private bool _isCurrentlyPurchasing = false;
        private readonly Promise _initializedPromise = new Promise();

        /// <summary>
        /// On success the currency from Facebook is kept for good. On failure, the currency is
        /// instead copied from the user model on each User change, so it stays null until one
        /// arrives. Either way, Payment changes are handled only after the currency request
        /// settles.
        /// </summary>
        public FacebookPaymentController()
        {
            FacebookHelper.GetCurrency()
                .Then(delegate(string currency)
                {
                    _userCurrency = currency;
                    ChangeEventSource<Payment>.Changed += OnPaymentChanged;
                })
                .Catch(delegate(Exception error)
                {
                    Debug.Log(error);
                    ChangeEventSource<User>.Changed += OnUserChanged;
                    ChangeEventSource<Payment>.Changed += OnPaymentChanged;
                })
                .Done();
        }

        private void OnUserChanged()
        {
            _userCurrency = Models.user.currency;
        }

        private void OnPaymentChanged()
        {
            // A new list replaces the old one on each change, so a list returned earlier by
            // GetProducts is not updated. Server products with no configured payment item of the
            // same productID are dropped. The currency captured here is fixed in each product
            // until the next rebuild.
            _products = new List<ASealPaymentProductModel>(Models.con.paymentItems.Count());
            foreach (PaymentProductModel paymentProduct in Models.payment.products)
            {
                Constants.PaymentItem paymentItem = Models.con.paymentItems.FirstOrDefault(p => p.productID.Equals(paymentProduct.productID));
                if (paymentItem != null)
                {
                    _products.Add(new FacebookPaymentProduct(paymentProduct, paymentItem, _userCurrency));
                }
            }
            // The promise is resolved only on the first rebuild; later rebuilds leave it as it is.
            if (_initializedPromise.CurState == PromiseState.Pending)
            {
                _initializedPromise.Resolve();
            }
            PaymentOffers.HandleOfferPopup();
        }

        public void PurchaseProduct(PaymentProductModel product)
        {
            // The flag is set before the dialog opens and cleared only in the pay callback, so a
            // second purchase while a dialog is open only shows a notice.
            if (_isCurrentlyPurchasing)
            {
                Dialog.Ok(Models.i18n.Get("payment.purchaseActive.title"), Models.i18n.Get("payment.purchaseActive.text"));
                return;
            }

            _isCurrentlyPurchasing = true;
            var url = $"{Request.PAYMENT_BASE_URL}/fbProductApp.php?gameID={Models.con.game.gameID}&userID={Models.user.userID}&gameOfferID={product.offerID}&gameOfferBonus={product.offerBonus}&currency={_userCurrency}&product={product.productID}";
            // Requests quantity 1. The callback clears the flag for any result, including cancel
            // or error.
            FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, delegate(IPayResult result)
            {
                _isCurrentlyPurchasing = false;
            });
        }

        public bool IsInitialized()
        {
            return _initializedPromise.CurState == PromiseState.Resolved;
        }

        public List<ASealPaymentProductModel> GetProducts()
        {
            // Null until the first Payment change has been handled.
            return _products;
        }

        /// <summary>
        /// The price string is looked up for the currency given at construction, while the numeric
        /// price used by GetBonus is the configured price whatever the currency.
        /// </summary>
        private sealed class FacebookPaymentProduct : ASealPaymentProductModel
        {
            private readonly Constants.PaymentItem _paymentItem;
            private readonly String _userCurrency;

            public override string GetLocalizedPriceString()
            {
                return _paymentItem.GetPriceByCurrency(_userCurrency);
            }

            protected override double GetLocalizedPrice()
            {
                return _paymentItem.price;
            }

            public FacebookPaymentProduct (PaymentProductModel paymentProduct, Constants.PaymentItem paymentItem, String userCurrency) :
                base(paymentProduct)
            {
                _paymentItem = paymentItem;
                _userCurrency = userCurrency;
            }
        }
    }
}
