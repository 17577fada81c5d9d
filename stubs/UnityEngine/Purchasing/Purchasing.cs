// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the products but answers unpaid; every purchase fails unless a test sets StandInStore.PayNextPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only consumables exist here, while Unity's ProductType also has NonConsumable and
    /// Subscription.
    /// </summary>
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { AppNotKnown }
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }
    public enum PurchaseProcessingResult { Complete, Pending }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public class IDs : IEnumerable
    {
        /// <summary>
        /// The store-specific IDs are dropped here and enumerating an IDs gives nothing, while
        /// Unity maps each store's own product ID to the common one.
        /// </summary>
        public void Add(string id, params string[] stores) { }

        IEnumerator IEnumerable.GetEnumerator() => Array.Empty<object>().GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            productIds.Add(id);
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(string id) => definition = new ProductDefinition { id = id };

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }

    public interface ITransactionHistoryExtensions : IStoreExtension
    {
        PurchaseFailureReason GetLastStoreSpecificPurchaseErrorCode();
        PurchaseFailureDescription GetLastPurchaseFailureDescription();
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.productIds);
            // Initialization always succeeds on the next frame here, so OnInitializeFailed is
            // never called, while Unity reports a failure when, for instance, the store is
            // unavailable.
            StandInStore.NextFrame(() => listener.OnInitialized(store, store));
        }
    }

    // The billing stand-in: each purchase is answered on the next frame, as failed (payment declined) unless a test set PayNextPurchase.
    public sealed class StandInStore : IStoreController, IExtensionProvider, ITransactionHistoryExtensions
    {
        public static bool PayNextPurchase;

        private readonly IStoreListener _listener;
        private PurchaseFailureDescription _lastFailure;
        private int _transactions;

        internal StandInStore(IStoreListener listener, List<string> productIds)
        {
            _listener = listener;
            products = new ProductCollection { all = productIds.ConvertAll(id => new Product(id)).ToArray() };
        }

        public ProductCollection products { get; }

        internal static void NextFrame(Action action)
        {
            Action once = null;
            once = () =>
            {
                EngineLoop.BeforeFrame -= once;
                action();
            };
            EngineLoop.BeforeFrame += once;
        }

        public void InitiatePurchase(string productId, string payload)
        {
            var product = Array.Find(products.all, p => p.definition.id == productId) ?? new Product(productId);
            var paid = PayNextPurchase;
            PayNextPurchase = false;
            NextFrame(() =>
            {
                if (!paid)
                {
                    _lastFailure = new PurchaseFailureDescription("payment declined");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                // The signature is empty, where a real Google Play receipt carries the store's
                // signature of the purchase data.
                var googleReceipt = JsonConvert.SerializeObject(new { json = JsonConvert.SerializeObject(new { productId, payload }), signature = "" });
                product.receipt = JsonConvert.SerializeObject(new { Store = GooglePlay.Name, TransactionID = "stand-in-" + ++_transactions, Payload = googleReceipt });
                // The result of ProcessPurchase is not used here, while Unity keeps a purchase
                // that returns Pending open until ConfirmPendingPurchase.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public void ConfirmPendingPurchase(Product product) => product.receipt = null;

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public PurchaseFailureReason GetLastStoreSpecificPurchaseErrorCode() => PurchaseFailureReason.PaymentDeclined;

        public PurchaseFailureDescription GetLastPurchaseFailureDescription() => _lastFailure;
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public class PurchaseFailureDescription
    {
        public PurchaseFailureDescription(string message) => this.message = message;

        public string message { get; }
    }
}
