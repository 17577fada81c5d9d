/*
 * Sells through Unity IAP, across Google Play, Amazon, the Apple App Store and the Mac App Store.
 * Startup follows a fixed order: the first Constants change arms a one-shot wait for the next
 * Payment change. That change starts Unity Purchasing, with one consumable per configured payment
 * item, and subscribes the product-list rebuild. A successful init asks the Payment source to
 * fire, so the list can be rebuilt with store prices. Failed inits are retried with a growing
 * delay. Each purchase is checked by a store-specific server action and confirmed to the store
 * only after that action succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.core.payment;
using drataVio.models;
using drataVio.models.payment;
using drataVio.core.actions;
using Newtonsoft.Json;
using scene.payment;
using UnityEngine;
using prefabs;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace merc.core.payment
{
    public class UnityPaymentController : IPaymentController, IStoreListener
    {
        /// <summary>
        /// Readonly and cleared in place, so the list returned by GetProducts stays the same
        /// instance and reflects later rebuilds.
        /// </summary>
        private readonly List<ASealPaymentProductModel> _products = new List<ASealPaymentProductModel>();
        
        private IStoreController _controller;
        private IExtensionProvider _extensions;
        private bool _isCurrentlyPurchasing = false;

        /// <summary>
        /// Combined with each productID to form the store-side product IDs.
        /// </summary>
        private const string COMMON_BUNDLE_ID = "com.seal.bloody"; 
        private const string MAC_BUNDLE_ID = "com.seal.bloodyMac"; 

        /// <summary>
        /// Counts calls to InitUnityPurchasing; it drives both the recovery warning and the retry
        /// delay.
        /// </summary>
        private int _initAttempts;

        public UnityPaymentController()
        {
            ChangeEventSource<Constants>.Changed += Init1;
        }

        private void Init1()
        {
            // Unsubscribing first makes each init step run at most once.
            ChangeEventSource<Constants>.Changed -= Init1;
            ChangeEventSource<Payment>.Changed += Init2;
        }

        private void Init2()
        {
            ChangeEventSource<Payment>.Changed -= Init2;
            
            // Initialization starts before OnPaymentChanged is subscribed. The store products are
            // picked up when OnInitialized asks the Payment source to fire.
            InitUnityPurchasing();
            ChangeEventSource<Payment>.Changed += OnPaymentChanged;
        }

        private void InitUnityPurchasing()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            
            foreach (Constants.PaymentItem item in Models.con.paymentItems)
            {
                // Google Play, Amazon and the Apple App Store share one ID, while the Mac App
                // Store uses the other prefix. For productID p, those become COMMON_BUNDLE_ID +
                // ".p" and MAC_BUNDLE_ID + ".p".
                builder.AddProduct(item.productID, ProductType.Consumable, new IDs() {
                    {COMMON_BUNDLE_ID + "." + item.productID, GooglePlay.Name, AmazonApps.Name, AppleAppStore.Name},
                    {MAC_BUNDLE_ID + "." + item.productID, MacAppStore.Name},
                });
            }

            // Incremented before Initialize, so the first attempt counts as 1 and OnInitialized
            // warns only after a retry.
            _initAttempts++;
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;

            App.instance.SetupCulture(true);
            if (_initAttempts > 1)
            {
                Debug.LogWarning($"UnityPurchasingInitializeFailed, but successfully recovered after {_initAttempts} attempts");
            }

            ChangeEventSource<Payment>.MaybeFire();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Gives up once the count exceeds 10, which allows at most 11 attempts. It also gives
            // up at once on AppNotKnown.
            if (_initAttempts > 10 || error == InitializationFailureReason.AppNotKnown /* retry will most likely have same outcome */)
            {
                Debug.LogWarning($"UnityPurchasingInitializeFailed w/ {error} after {_initAttempts} attempts");
                return;
            }
            
            // The delay grows linearly with the attempt count: 10 s after the first failure, 20 s
            // after the second, up to 100 s after the tenth. That adds up to 550 s of waiting
            // before the eleventh and last attempt.
            App.promiseTimer.WaitFor(_initAttempts * 10f)
                .Then(() => InitUnityPurchasing());
        }

        private void OnPaymentChanged()
        {
            // Before init succeeds, _controller is null and an empty array is used. Every product
            // then wraps a null Product: empty price string, price 0, not purchasable.
            Product[] products = _controller?.products.all ?? new Product[0];
            _products.Clear();
            foreach (PaymentProductModel paymentProduct in Models.payment.products)
            {
                // Every server product is kept, even one with no store match, and unmatched
                // products get a null Product.
                _products.Add(new UnityPaymentProduct(products.FirstOrDefault(v => v.definition.id == paymentProduct.productID), paymentProduct));
            }
            PaymentOffers.HandleOfferPopup();
        }

        public bool IsInitialized()
        {
            return _controller != null;
        }

        public void PurchaseProduct(PaymentProductModel product)
        {
            // Checks that the store is ready before checking the busy flag. Neither early return
            // sets the flag.
            if (_controller == null)
            {
                Debug.LogError("PurchaseProduct(" + product.productID + ") used, but UnityPurchasing not available");
                return;
            }

            if (_isCurrentlyPurchasing)
            {
                Dialog.Ok(Models.i18n.Get("payment.purchaseActive.title"), Models.i18n.Get("payment.purchaseActive.text"));
                return;
            }

            _isCurrentlyPurchasing = true;
            // The developer payload pairs the offer ID with the current server time as a string.
            string payload = JsonHelper.Serialize(new Pair<int, string>(product.offerID, App.ServerNow.ToString()));
            _controller.InitiatePurchase(product.productID, payload);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // The flag is cleared for every failure reason. User cancellation then returns without
            // logging.
            _isCurrentlyPurchasing = false;
            
            if (reason == PurchaseFailureReason.UserCancelled)
            {
                return;
            }
            
            var storeCode = "<unknown>";
            var storeError = "<unknown>";
            // Store-specific code and message come from the transaction history extension when it
            // exists, and otherwise stay <unknown>.
            var transactHist = _extensions.GetExtension<ITransactionHistoryExtensions>();
            if (transactHist != null)
            {
              storeCode = transactHist.GetLastStoreSpecificPurchaseErrorCode().ToString();
              PurchaseFailureDescription desc = transactHist.GetLastPurchaseFailureDescription();
              if (desc != null)
              {
                storeError = desc.message;
              }
            }
            Debug.LogError($"couldn't purchase because of '{reason}' (product = {product.definition.id}, storeCode = {storeCode}, storeError = {storeError}");
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {

            // A purchase without a receipt is left pending and nothing is sent to the server.
            if (!e.purchasedProduct.hasReceipt)
            {
                return PurchaseProcessingResult.Pending;
            }

            var price = e.purchasedProduct.metadata.localizedPrice;
            var currency = e.purchasedProduct.metadata.isoCurrencyCode;

            // The receipt JSON names the store and carries a store-specific payload, which each
            // case below parses differently.
            var receipt = JsonHelper.Deserialize<PurchaseReceipt>(e.purchasedProduct.receipt);

            switch (receipt.Store)
            {
                case MacAppStore.Name:
                case AppleAppStore.Name:
                    new PayApplePayment(receipt.Payload, price, currency)
                        .Run(delegate
                        {
                            // The purchase is confirmed to the store, and the busy flag cleared,
                            // only in the server action's success callback. If the action does not
                            // succeed, the purchase remains pending with the store.
                            _controller.ConfirmPendingPurchase(e.purchasedProduct);
                            _isCurrentlyPurchasing = false;
                          
                            FacebookHelper.FirePurchase((float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode, e.purchasedProduct.definition.id);
                        });
                    break;

                case GooglePlay.Name:
                    // The Google Play payload is itself JSON, holding the purchase data and its
                    // signature for the server.
                    GooglePlayReceipt googlePlayReceipt = JsonHelper.Deserialize<GooglePlayReceipt>(receipt.Payload);
                    new PayGooglePayment(googlePlayReceipt.json, googlePlayReceipt.signature, price, currency)
                        .Run(delegate
                        {
                            _controller.ConfirmPendingPurchase(e.purchasedProduct);
                            _isCurrentlyPurchasing = false;
                            
                            FacebookHelper.FirePurchase((float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode, e.purchasedProduct.definition.id);
                        });
                    break;

                case AmazonApps.Name:
                    // The Amazon payload supplies the user and receipt IDs passed to the server.
                    AmazonReceipt amazonReceipt = JsonHelper.Deserialize<AmazonReceipt>(receipt.Payload);
                    new PayAmazonPayment(amazonReceipt.userId, amazonReceipt.receiptId, price, currency)
                        .Run(delegate
                        {
                            _controller.ConfirmPendingPurchase(e.purchasedProduct);
                            _isCurrentlyPurchasing = false;
                            
                            FacebookHelper.FirePurchase((float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode, e.purchasedProduct.definition.id);
                        });
                    break;
            }

            // Always Pending: confirmation happens later through ConfirmPendingPurchase. A receipt
            // from a store not listed above gets no server call and leaves the busy flag set.
            return PurchaseProcessingResult.Pending;
        }


        public List<ASealPaymentProductModel> GetProducts()
        {
            return _products;
        }

        /// <summary>
        /// Wraps a store Product that may be null. In that case it shows an empty price string,
        /// reports price 0 and is not purchasable.
        /// </summary>
        private sealed class UnityPaymentProduct : ASealPaymentProductModel
        {
            private readonly Product _product;

            public override string GetLocalizedPriceString()
            {
                return _product != null ? _product.metadata.localizedPriceString : string.Empty;
            }

            protected override double GetLocalizedPrice()
            {
                return _product != null ? System.Convert.ToDouble(_product.metadata.localizedPrice) : 0;
            }

            public override bool IsPurchasable()
            {
                return _product != null;
            }

            public UnityPaymentProduct (Product product, PaymentProductModel paymentProduct) :
                base(paymentProduct)
            {
                _product = product;
            }
        }

        /// <summary>
        /// JsonConstructor makes the deserializer fill these readonly fields through constructor
        /// parameters matched by name.
        /// </summary>
        private sealed class PurchaseReceipt
        {
            public readonly string Store;
            public readonly string TransactionID;
            public readonly string Payload;

            [JsonConstructor]
            public PurchaseReceipt(string Store, string TransactionID, string Payload)
            {
                this.Store = Store;
                this.TransactionID = TransactionID;
                this.Payload = Payload;
            }
        }
    }

}
