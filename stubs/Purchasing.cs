/*
 * Stand-in for Unity IAP (UnityEngine.Purchasing). The store it sets up answers unpaid: every
 * purchase fails with a failure reason and nothing is ever granted. A listener may be handed
 * another store through IStoreListener.OnInitialized; none here pays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }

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
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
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
        public string receipt { get; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public Product(ProductDefinition definition, string receipt) { this.definition = definition; this.receipt = receipt; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        public ProductCollection(IEnumerable<Product> products) { all = products.ToArray(); }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module is ignored here; in Unity IAP it supplies the store that the builder sets up.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new UnpaidStore(listener, builder.products);
            // OnInitializeFailed is never called here, unlike Unity IAP, which calls it when
            // purchasing is unavailable.
            Host.Later(() => listener.OnInitialized(store, store));
        }

        private sealed class UnpaidStore : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public UnpaidStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions.Select(d => new Product(d, null)));
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Console.WriteLine($"[store] purchase of {productId}: payment declined");
                var product = products.WithID(productId);
                Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
