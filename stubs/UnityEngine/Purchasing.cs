// Stand-in for Unity IAP, not the real library: a billing stand-in where every purchase answers unpaid.
// Initialize answers OnInitialized on the next frame with the configured products. InitiatePurchase
// answers OnPurchaseFailed(PurchasingUnavailable) on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only product ids reach the store. ConfigurationBuilder keeps one definition per id, and
    /// Initialize wraps each one in an always-available Product. The controller handed to the
    /// listener refuses a second purchase while one is still waiting for its callback.
    /// </summary>
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }
    public static class WinRT { public const string Name = "WinRTStore"; }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }
    public interface IStoreExtension { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IAppleExtensions : IStoreExtension { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule s_Instance;
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() => s_Instance ??= new StandardPurchasingModule();
        public bool useMockBillingSystem { get; set; }
    }

    /// <summary>Store-specific product ids: id → the store names it is used in.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) m_Ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_Ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly StandConfiguration m_Config = new StandConfiguration();
        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The product type and store-specific ids are discarded, so each definition carries
            // only its id. Unity IAP's ProductDefinition keeps the type and the store-specific id.
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration => (T)(object)m_Config;

        sealed class StandConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key) { }
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Metadata here is fixed: the title is the product id, the description and price string
        /// are empty, and the price is zero in USD. Unity IAP fills these from the store's product
        /// listing.
        /// </summary>
        internal ProductMetadata(string title) { localizedTitle = title; }
        public string localizedTitle { get; }
        public string localizedDescription => "";
        public string isoCurrencyCode => "USD";
        public decimal localizedPrice => 0m;
        public string localizedPriceString => "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
            availableToPurchase = true;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id) => Array.Find(all, p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame: OnInitialized with the configured products (all
        /// available), or OnInitializeFailed(NoProductsAvailable) when none were added.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.ConvertAll(d => new Product(d)).ToArray();
            UnityEngine.Engine.Later(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new StandController(listener, products), new StandExtensions());
            });
        }

        sealed class StandExtensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension => this is T ext ? ext : default;
        }

        sealed class StandController : IStoreController
        {
            readonly IStoreListener m_Listener;
            bool m_Pending;
            internal StandController(IStoreListener listener, Product[] all)
            {
                m_Listener = listener;
                products = new ProductCollection(all);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (product == null) { Debug.LogWarning("Trying to purchase null Product"); return; }
                if (m_Pending)
                {
                    UnityEngine.Engine.Later(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                m_Pending = true;
                UnityEngine.Engine.Later(() =>
                {
                    m_Pending = false;
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                });
            }
        }
    }
}
