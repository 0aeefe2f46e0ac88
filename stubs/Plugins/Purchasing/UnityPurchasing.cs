// Stand-in for UnityEngine.Purchasing (Unity IAP, in-app billing): there is no store here. Initialize
// reports the configured products to the IStoreListener; every purchase ends in OnPurchaseFailed as
// unpaid. Only a test's own call (UnityPurchasing.CompletePurchaseInTest) makes a purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public bool enabled => true;
    }

    // What the store says of a product; with no store there is no title, description or price (no price string).
    public sealed class ProductMetadata
    {
        public string localizedPriceString => null;
        public string localizedTitle => "";
        public string localizedDescription => "";
        public string isoCurrencyCode => "";
        public decimal localizedPrice => 0m;
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Every product is always available here; in Unity IAP this depends on what the store
        /// returned for it.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public sealed class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public sealed class StandardPurchasingModule
    {
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        /// <summary>
        /// The module argument is ignored; no store-specific configuration is made.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static Store store;

        /// <summary>
        /// OnInitializeFailed is never called here; Unity IAP calls it when the store cannot be
        /// reached or has no products.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.Products.Select(d => new Product(d)).ToArray();
            var s = store = new Store(listener, new ProductCollection(products));
            Debug.Log("UnityPurchasing: initialized with " + products.Length + " products: " + string.Join(", ", products.Select(p => p.definition.id)));
            Engine.Post(() => listener.OnInitialized(s, s));
        }

        // Test only: the store reports a paid purchase of the product with this receipt, and the
        // listener's answer is returned. Nothing in the game, the host or a setting reaches this.
        public static PurchaseProcessingResult CompletePurchaseInTest(string productId, string receipt)
        {
            // This needs Initialize to have run first, and a productId that was added to the
            // builder.
            var product = store.products.WithID(productId);
            product.receipt = receipt;
            product.transactionID = Guid.NewGuid().ToString("N");
            return store.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        sealed class Store : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener Listener;
            internal Store(IStoreListener listener, ProductCollection products) { Listener = listener; this.products = products; }
            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " is not paid");
                Engine.Post(() => Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            // This is the Android store: it has no Apple extension.
            public T GetExtension<T>() where T : IStoreExtension => default(T);
        }
    }
}
