// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security, .Extension): the app's product
// catalog file, a store that initializes on the player loop, answers unpaid (no receipts; a
// purchase fails), and a validator that accepts only receipts this stand-in store issued. Only a
// test's own call (StandInStore.IssueReceipt) gives a product a receipt. The tangle classes that
// Unity generates into a project hold no key data here. Not Unity IAP's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreConfiguration { }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { public IAPSecurityException(string message) : base(message) { } }
    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string transactionID { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle ID are ignored, so Validate checks no signature. It only looks up
        /// the exact receipt text among those this stub's store issued and throws
        /// IAPSecurityException otherwise.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (unityIAPReceipt == null || !StandInStore.issued.TryGetValue(unityIAPReceipt, out GooglePlayReceipt r))
                throw new IAPSecurityException("Receipt not issued by this store");
            return new IPurchaseReceipt[] { r };
        }
    }

    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class StoreID { public string store; public string id; }
    public class LocalizedProductDescription { public string title, description; }
    public class Price { public decimal value; }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> storeIDs = new List<StoreID>();
        public LocalizedProductDescription defaultDescription = new LocalizedProductDescription();
        public Price googlePrice = new Price();
        public ICollection<StoreID> allStoreIDs { get { return storeIDs; } }
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        /// <summary>The app's catalog, IAPProductCatalog.json beside its files.</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "IAPProductCatalog.json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        public override string ToString() { return definition.id; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { }
    public interface IAppleConfiguration : IStoreConfiguration { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class IDs : List<KeyValuePair<string, string>>
    {
        public void Add(string id, params string[] stores) { foreach (var s in stores) Add(new KeyValuePair<string, string>(s, id)); }
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// Gives null for an interface type, where Unity IAP returns the store's configuration, so
        /// any call on the result throws a NullReferenceException.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration { return default(T); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        /// <summary>
        /// The store IDs are dropped, so each product keeps only its own ID for every store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Tells the listener on the player loop: initialized, or failed with no product.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInPlayer.Post(() =>
            {
                // Fails only when no product was added; otherwise every added product is offered,
                // whether or not the catalog lists it.
                if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new StandInStore(listener, builder);
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>The stand-in store. It answers unpaid; IssueReceipt is for tests alone.</summary>
    public class StandInStore : IStoreController, IExtensionProvider
    {
        internal static readonly Dictionary<string, GooglePlayReceipt> issued = new Dictionary<string, GooglePlayReceipt>();
        /// <summary>
        /// Receipts are static and outlive a store, so a store initialized later gives them to its
        /// products again.
        /// </summary>
        private static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();
        private static StandInStore current;
        private readonly IStoreListener listener;
        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            var catalog = ProductCatalog.LoadDefaultCatalog();
            products = new ProductCollection();
            foreach (var d in builder.products)
            {
                var item = catalog.products.FirstOrDefault(i => i.id == d.id) ?? new ProductCatalogItem { id = d.id };
                var p = new Product
                {
                    definition = d,
                    metadata = new ProductMetadata
                    {
                        localizedTitle = item.defaultDescription.title,
                        localizedDescription = item.defaultDescription.description,
                        localizedPriceString = item.googlePrice.value.ToString("0.00", CultureInfo.GetCultureInfo("es-ES")) + " €"
                    }
                };
                products.list.Add(p);
                if (receipts.TryGetValue(d.id, out string r)) Give(p, r);
            }
            current = this;
        }

        private static void Give(Product p, string receipt)
        {
            p.receipt = receipt;
            p.transactionID = issued.TryGetValue(receipt, out GooglePlayReceipt g) ? g.transactionID : null;
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            // Every purchase fails on the player loop, with PaymentDeclined or, for an unknown ID,
            // ProductUnavailable, so ProcessPurchase is never reached, unlike with a real store.
            StandInPlayer.Post(() => listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
        }

        /// <summary>
        /// Always null, so no store extension, Apple's included, is available from this stub.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }

        /// <summary>For tests: the store gives the product a receipt that it signed, or the text
        /// given (which no validator accepts).</summary>
        public static string IssueReceipt(string productId, string receipt = null)
        {
            if (receipt == null)
            {
                string transaction = "GPA." + Guid.NewGuid().ToString("N");
                receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = transaction, ProductId = productId });
                issued[receipt] = new GooglePlayReceipt { productID = productId, transactionID = transaction, purchaseState = GooglePurchaseState.Purchased };
            }
            receipts[productId] = receipt;
            var p = current == null ? null : current.products.WithID(productId);
            if (p != null) Give(p, receipt);
            return receipt;
        }

        /// <summary>For tests: the store forgets every receipt.</summary>
        public static void Reset()
        {
            receipts.Clear();
            issued.Clear();
            if (current != null) foreach (var p in current.products.list) p.receipt = p.transactionID = null;
        }
    }
}
