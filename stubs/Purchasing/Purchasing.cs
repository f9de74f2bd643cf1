// Stand-in for the in-app purchasing service (UnityEngine.Purchasing). No store is reached: the
// store's side is the catalog file beside this one; every purchase answers unpaid unless a test's
// own call (Store.PayNextPurchase) makes the next one paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The per-store ids are dropped. Unity keeps them to map the product to each store's own
        /// id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIds)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }
    public class ProductMetadata { public string localizedPriceString; }
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;
        public string transactionID;
    }
    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary>The store's side of the stand-in: prices from catalog.json, payments refused.</summary>
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool payNext;
        /// <summary>Makes the next purchase paid. Only tests call this; the host never does.</summary>
        public static void PayNextPurchase() { payNext = true; }

        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        internal Store(IStoreListener listener, IEnumerable<ProductDefinition> defs)
        {
            this.listener = listener;
            string file = Path.Combine(AppContext.BaseDirectory, "catalog.json");
            // Prices and availability come from a local catalog.json rather than from a store. A
            // product missing from the file is unavailable and has an empty price.
            var prices = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            foreach (ProductDefinition d in defs)
                products.all.Add(new Product
                {
                    definition = d,
                    availableToPurchase = prices.ContainsKey(d.id),
                    metadata = new ProductMetadata { localizedPriceString = prices.TryGetValue(d.id, out string p) ? p : "" }
                });
        }

        public void InitiatePurchase(Product product)
        {
            bool paid = payNext;
            payNext = false;
            Runtime.Log("[store] purchase of " + product.definition.id + (paid ? ": paid" : ": payment declined"));
            Runtime.Later(() =>
            {
                if (!paid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = Guid.NewGuid().ToString("N");
                // Unity's receipt has Store, TransactionID and an unsigned Payload. This stub
                // writes ProductId, PackageName and PurchaseDate instead, always naming GooglePlay
                // as the store.
                product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Store", GooglePlay.Name }, { "TransactionID", product.transactionID },
                    { "ProductId", product.definition.id }, { "PackageName", Application.identifier },
                    { "PurchaseDate", DateTime.UtcNow.ToString("o") }
                });
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        /// <summary>
        /// Any extension type is served by this same object. Unity returns the extension registered
        /// for that type.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        public void RestoreTransactions(Action<bool> callback)
        {
            Runtime.Log("[store] restoring transactions");
            Runtime.Later(() => callback(true));
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            Runtime.Later(() =>
            {
                Runtime.Log("[store] initialized: " + string.Join(", ", store.products.all.Select(p => p.definition.id + " " + p.metadata.localizedPriceString)));
                listener.OnInitialized(store, store);
            });
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }
    class Receipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
    }

    /// <summary>Checks a stand-in receipt: well formed, for a product, and for this application.</summary>
    public class CrossPlatformValidator
    {
        readonly string bundle;
        /// <summary>
        /// Both key arguments are ignored, so Validate checks no signature. Unity's validator uses
        /// them to verify receipts cryptographically.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { bundle = appBundleId; }
        public IPurchaseReceipt[] Validate(string receipt)
        {
            Dictionary<string, string> r;
            try { r = JsonSerializer.Deserialize<Dictionary<string, string>>(receipt ?? ""); }
            catch (JsonException) { throw new IAPSecurityException("Receipt is not readable"); }
            if (r == null || !r.TryGetValue("PackageName", out string pkg) || pkg != bundle)
                throw new IAPSecurityException("Receipt is for another application");
            if (!r.TryGetValue("ProductId", out string id) || string.IsNullOrEmpty(id))
                throw new IAPSecurityException("Receipt names no product");
            return new IPurchaseReceipt[] { new Receipt { productID = id, transactionID = r["TransactionID"], purchaseDate = DateTime.Parse(r["PurchaseDate"]).ToUniversalTime() } };
        }
    }

    /// <summary>Opaque bytes in place of the store's obfuscated key data; no key is held.</summary>
    public static class GooglePlayTangle { public static byte[] Data() { return new byte[] { 0x5a, 0x3c, 0x91, 0x07 }; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[] { 0x2e, 0x77, 0xc4, 0x18 }; } }
}
