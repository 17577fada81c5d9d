/*
 * Payment controller that sells through PayPal in the browser. Each Payment model change rebuilds
 * the product list from server products that have a matching configured payment item, resolves the
 * one-time initialization promise and runs the offer popup check. A purchase first runs a server
 * action that returns a PayPal approval URL, then opens a page that takes that URL along with
 * mode, country and language.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio;
using drataVio.core.actions;
using drataVio.core.payment;
using drataVio.models;
using drataVio.models.payment;
using prefabs;
using RSG;
using UnityEngine;

namespace merc.core.payment
{
    public class PaypalPaymentController : IPaymentController
    {
        private List<ASealPaymentProductModel> _products;
        private readonly Promise _initializedPromise = new Promise();

        public PaypalPaymentController()
        {
            // Subscribed immediately, unlike the Facebook controller, which waits for the currency
            // lookup.
            ChangeEventSource<Payment>.Changed += OnPaymentChanged;
        }

        private void OnPaymentChanged()
        {
            // The list is replaced rather than cleared, and unmatched server products are dropped.
            // The user's currency is read at each rebuild.
            _products = new List<ASealPaymentProductModel>(Models.con.paymentItems.Count());
            foreach (PaymentProductModel paymentProduct in Models.payment.products)
            {
                Constants.PaymentItem paymentItem = Models.con.paymentItems.FirstOrDefault(p => p.productID.Equals(paymentProduct.productID));
                if (paymentItem != null)
                {
                    _products.Add(new PaypalPaymentProduct(paymentProduct, paymentItem, Models.user.currency));
                }
            }
            if (_initializedPromise.CurState == PromiseState.Pending)
            {
                _initializedPromise.Resolve();
            }
            PaymentOffers.HandleOfferPopup();
        }

        /// <summary>
        /// No in-progress guard here, so repeated calls each start a new server action and open a
        /// new page.
        /// </summary>
        public void PurchaseProduct(PaymentProductModel product)
        {
            new CreatePaypalPayment(product.productID, product.offerID)
                .Run(delegate(CreatePaypalPayment.Result result)
                {
                    // The approval URL is escaped because it is itself passed as a query
                    // parameter. Country is the culture's two-letter language code in upper case,
                    // and language is the culture name with '-' changed to '_'. For the culture
                    // en-US that gives country EN and language en_US.
                    Application.OpenURL($"{Request.BASE_URL}request/paypal/standalone.php?mode={GetPaymentMode()}&approvalUrl={System.Uri.EscapeDataString(result.approvalUrl)}&country={App.Culture.TwoLetterISOLanguageName.ToUpper()}&language={App.Culture.Name.Replace('-', '_')}");
                });
        }

        /// <summary>
        /// Returns the fixed value live for the mode parameter.
        /// </summary>
        private string GetPaymentMode()
        {
            return "live";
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

        private sealed class PaypalPaymentProduct : ASealPaymentProductModel
        {

            private readonly Constants.PaymentItem _paymentItem;
            private readonly string _userCurrency;

            public override string GetLocalizedPriceString()
            {
                return _paymentItem.GetPriceByCurrency(_userCurrency);
            }

            protected override double GetLocalizedPrice()
            {
                return _paymentItem.price;
            }

            public PaypalPaymentProduct (PaymentProductModel paymentProduct, Constants.PaymentItem paymentItem, string userCurrency) :
                base(paymentProduct)
            {
                _paymentItem = paymentItem;
                _userCurrency = userCurrency;
            }
        }
    }
}
