// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers unpaid. Initialize reports
// every product added as available with the stand-in's own non-zero price and no receipt; every
// purchase fails as declined. Only a test's own call to StandInStore.ApproveForTest grants one.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    /// <summary>
    /// Unity IAP has more reasons, such as UserCancelled, SignatureInvalid and
    /// DuplicateTransaction.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined
    }

    /// <summary>
    /// Unity IAP also has NoProductsAvailable and AppNotKnown. This stub never calls
    /// OnInitializeFailed.
    /// </summary>
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }

        public ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            byId[product.definition.id] = product;
        }

        internal int Count
        {
            get { return byId.Count; }
        }

        /// <summary>Null for an id that was never added, as the store gives.</summary>
        public Product WithID(string id)
        {
            Product product;
            return byId.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                store.products.Add(new Product(definition, StandInStore.PriceOf(definition.type)));
            }
            StandInStore.current = store;
            Console.WriteLine("[store] initialized with " + store.products.Count + " products");
            // This answers before Initialize returns. Unity IAP calls OnInitialized later, once
            // the store has replied.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store behind UnityPurchasing. It never takes a payment: InitiatePurchase always answers
    /// OnPurchaseFailed with PaymentDeclined.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        internal static StandInStore current;
        static int transactions;

        readonly IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();

        internal StandInStore(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        /// <summary>The stand-in's own prices in US dollars, by product type; never 0.</summary>
        internal static ProductMetadata PriceOf(ProductType type)
        {
            decimal price = type == ProductType.Consumable ? 1.99m : type == ProductType.Subscription ? 4.99m : 2.99m;
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), price, "USD");
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || collection.WithID(product.definition.id) != product)
            {
                Console.WriteLine("[store] purchase of an unknown product refused");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            Console.WriteLine("[store] purchase " + product.definition.id + " " + product.metadata.localizedPriceString + ": declined");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[store] restore purchases: nothing to restore");
            callback(true);
        }

        /// <summary>
        /// For tests only; nothing in the game or the host calls it. Gives the product of the
        /// store last initialized a receipt and hands it to the listener's ProcessPurchase, as a
        /// paid purchase would.
        /// </summary>
        public static PurchaseProcessingResult ApproveForTest(string productId)
        {
            Product product = current.collection.WithID(productId);
            transactions++;
            string payload = "{\"json\":\"{\\\"productId\\\":\\\"" + productId + "\\\"}\",\"signature\":\"\"}";
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"standin-" + transactions + "\",\"Payload\":"
                + System.Text.Json.JsonSerializer.Serialize(payload) + "}";
            Console.WriteLine("[store] purchase " + productId + " approved by a test");
            // The result is only handed back. Unlike Unity IAP, a Pending purchase is not kept,
            // and ProcessPurchase is not repeated for it on a later start.
            return current.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
