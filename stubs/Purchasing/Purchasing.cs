// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that answers unpaid.
// UnityPurchasing.Initialize calls listener.OnInitialized on the next frame with a store controller whose
// products are the ones added to the ConfigurationBuilder, with the metadata Unity's fake store gives in the
// editor ("$0.01", USD, 0.01), available to purchase, no receipt. InitiatePurchase calls
// listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined) on the next frame: nothing is
// ever paid. RestoreTransactions reports false. The store-specific id is the GooglePlay one.
//
// TEST HOOK (the one exception the rules allow): UnityPurchasing.TestPaymentApproves, null by default
// (= every purchase is declined). Only tests set it. When it returns true for a product, the purchase goes
// through: the product gets a transaction id and a Google-Play-style unified receipt
// {"Store":"GooglePlay","TransactionID":..,"Payload":"{\"json\":\"{..orderId..}\",\"signature\":\"\"}"}
// and listener.ProcessPurchase is called; a Pending result waits for ConfirmPendingPurchase
// (UnityPurchasing.PendingTransactions lists what is still waiting). Runner.Reset forgets all of it, the hook too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule TheInstance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return TheInstance;
        }
    }

    /// <summary>Store-specific ids of a product: id -> store names.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                _storeIds[store] = id;
        }

        internal string ForStore(string store)
        {
            string id;
            return _storeIds.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _storeIds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs == null ? null : storeIDs.ForStore(GooglePlay.Name);
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }

        public string localizedDescription { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata("$0.01", "Fake title for " + definition.id, "Fake description", "USD", 0.01m);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return _products; }
        }

        public Product WithID(string id)
        {
            foreach (Product p in _products)
            {
                if (p.definition.id == id)
                    return p;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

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

        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        private static readonly List<Product> PendingList = new List<Product>();
        private static bool _hooked;
        private static int _transactionCount;

        /// <summary>
        /// TEST HOOK, set by tests only: null (the default) declines every purchase; when it returns true for
        /// a product, that purchase is paid and reaches listener.ProcessPurchase.
        /// </summary>
        public static Func<Product, bool> TestPaymentApproves;

        /// <summary>Purchases that were paid and are waiting for ConfirmPendingPurchase.</summary>
        public static IList<Product> PendingTransactions
        {
            get { return PendingList.AsReadOnly(); }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (ProductDefinition d in builder.Products)
                products.Add(new Product(d));
            var store = new StandInStore(listener, new ProductCollection(products.ToArray()));
            Debug.Log("UnityPurchasing.Initialize (stand-in): " + products.Count + " products, purchases are declined");
            // OnInitialized comes even when the builder has no products, and OnInitializeFailed is
            // never called. Unity IAP calls OnInitializeFailed with NoProductsAvailable when none
            // of the products is available.
            Later(delegate { listener.OnInitialized(store, store); });
        }

        internal static void Later(Action action)
        {
            if (!_hooked)
            {
                _hooked = true;
                Runner.Resetting += Forget;
            }
            Runner.NextFrame(action);
        }

        internal static void Purchase(IStoreListener listener, Product product)
        {
            Func<Product, bool> approves = TestPaymentApproves;
            if (approves == null || !approves(product))
            {
                Debug.Log("Purchase of " + product.definition.id + " (stand-in): payment declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            _transactionCount++;
            string orderId = "GPA.STANDIN-" + _transactionCount.ToString("D4", CultureInfo.InvariantCulture);
            product.transactionID = orderId;
            product.receipt = MakeReceipt(product, orderId);
            Debug.Log("Purchase of " + product.definition.id + " (stand-in, test hook): paid, transaction " + orderId);
            if (!PendingList.Contains(product))
                PendingList.Add(product);
            // A product left Pending is only listed in PendingTransactions and never reaches
            // ProcessPurchase again. Unity IAP hands unconfirmed purchases to ProcessPurchase anew
            // at a later initialization.
            PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete)
                PendingList.Remove(product);
        }

        internal static void Confirm(Product product)
        {
            if (product != null)
                PendingList.Remove(product);
        }

        private static string MakeReceipt(Product product, string orderId)
        {
            string json = Write(delegate(Utf8JsonWriter w)
            {
                w.WriteStartObject();
                w.WriteString("orderId", orderId);
                w.WriteString("packageName", Application.identifier);
                w.WriteString("productId", product.definition.storeSpecificId);
                w.WriteNumber("purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                w.WriteNumber("purchaseState", 0);
                w.WriteString("purchaseToken", "standin-token-" + orderId);
                w.WriteEndObject();
            });
            string payload = Write(delegate(Utf8JsonWriter w)
            {
                w.WriteStartObject();
                w.WriteString("json", json);
                // The signature is empty, while a Google Play receipt carries the store's
                // signature, so code that checks receipt signatures will not accept these
                // receipts.
                w.WriteString("signature", "");
                w.WriteEndObject();
            });
            return Write(delegate(Utf8JsonWriter w)
            {
                w.WriteStartObject();
                w.WriteString("Store", GooglePlay.Name);
                w.WriteString("TransactionID", orderId);
                w.WriteString("Payload", payload);
                w.WriteEndObject();
            });
        }

        private static string Write(Action<Utf8JsonWriter> write)
        {
            var stream = new System.IO.MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void Forget()
        {
            PendingList.Clear();
            _transactionCount = 0;
            TestPaymentApproves = null;
        }
    }

    // The controller and the extensions of the one store.
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        public StandInStore(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
                return;
            // Nothing stops a second purchase from starting while one is waiting for its frame.
            // Unity IAP fails such a purchase with ExistingPurchasePending.
            UnityPurchasing.Later(delegate { UnityPurchasing.Purchase(_listener, product); });
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.Log("InitiatePurchase: unknown product " + productId);
                return;
            }
            InitiatePurchase(product);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            UnityPurchasing.Confirm(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
                UnityPurchasing.Later(delegate { callback(false); });
        }
    }
}
