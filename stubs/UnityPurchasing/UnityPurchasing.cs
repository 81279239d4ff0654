// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in. Initialization succeeds on the
// next frame; every purchase answers unpaid (OnPurchaseFailed with PaymentDeclined on the next frame).
// Only a test's own call may make it pay: UnityPurchasing.TestPaysNextPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; }

        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            availableToPurchase = available;
        }
    }

    public class ProductCollection
    {
        readonly Product[] items;

        internal ProductCollection(IEnumerable<Product> products) { items = products.ToArray(); }

        public Product WithID(string id) { return items.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Set only by a test: makes the next InitiatePurchase pay (ProcessPurchase instead of
        /// OnPurchaseFailed), then clears itself. Nothing else in the program sets it.
        /// </summary>
        public static bool TestPaysNextPurchase;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing.Initialize: " + builder.products.Count + " products (billing stand-in)");
            var store = new Store(listener, builder.products);
            Engine.Post(() => listener.OnInitialized(store, store));
        }

        sealed class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions.Select(d => new Product(d, true)));
            }

            public void InitiatePurchase(Product product)
            {
                if (TestPaysNextPurchase)
                {
                    TestPaysNextPurchase = false;
                    Debug.Log("InitiatePurchase " + product.definition.id + ": paid (set by a test)");
                    Engine.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
                    return;
                }
                Debug.Log("InitiatePurchase " + product.definition.id + ": declined (billing stand-in)");
                Engine.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
