// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security and the generated
// GooglePlayTangle / AppleTangle). There is no billing service here, so the store answers unpaid: the products
// the builder added are for sale without receipt (metadata as Unity's own fake store gives it), and every
// purchase is declined through OnPurchaseFailed. Only a test's own call to TestStore.DeliverPurchase makes it
// deliver a purchase. CrossPlatformValidator refuses every receipt: there is no key, and the tangles hold none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs != null && storeIDs.byStore.TryGetValue(GooglePlay.Name, out var s) ? s : id;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        internal ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; } = "USD";
        public decimal localizedPrice { get; } = 0.01m;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; } = true;
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata(); }
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(IEnumerable<Product> p) { products = p.ToArray(); }
        internal Product[] all => products;
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id) ?? products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public static class UnityPurchasing
    {
        internal static IStoreListener listener;
        internal static StoreController controller;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var c = new StoreController(builder.products.Select(d => new Product(d)));
            StoreThread.Post(() =>
            {
                UnityPurchasing.listener = listener;
                controller = c;
                if (c.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(c, c);
            });
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        public ProductCollection products { get; }
        internal StoreController(IEnumerable<Product> p) { products = new ProductCollection(p); }

        public void InitiatePurchase(Product product)
        {
            Engine.Log("store: purchase of " + product.definition.id + " declined");
            var l = UnityPurchasing.listener;
            StoreThread.Post(() => l.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }
    }

    // Delivers the store's answers on the next frame, as the store's callbacks arrive.
    internal class StoreThread : MonoBehaviour
    {
        static StoreThread instance;
        readonly Queue<Action> pending = new Queue<Action>();

        internal static void Post(Action a)
        {
            if (!instance)
            {
                var go = new GameObject("IAPUtil");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreThread>();
            }
            instance.pending.Enqueue(a);
        }

        void Update()
        {
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }
    }

    // Test-only: the one way to make this store deliver a purchase, with the receipt the test gives.
    public static class TestStore
    {
        public static PurchaseProcessingResult DeliverPurchase(string productId, string receipt)
        {
            var c = UnityPurchasing.controller ?? throw new InvalidOperationException("the store is not initialized");
            var product = c.products.WithID(productId) ?? throw new ArgumentException("unknown product " + productId);
            product.receipt = receipt;
            return UnityPurchasing.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
            throw new IAPSecurityException("no store key to check the receipt's signature against");
    }

    public class GooglePlayTangle { public static byte[] Data() => Array.Empty<byte>(); }
    public class AppleTangle { public static byte[] Data() => Array.Empty<byte>(); }
}
