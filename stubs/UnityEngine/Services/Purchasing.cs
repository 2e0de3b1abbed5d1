// Stand-in for Unity IAP: a local store whose products come from the catalog in Resources (IAPProductCatalog.json); it answers unpaid: every purchase fails with PaymentDeclined on a later frame unless a test sets UnityPurchasing.TestPurchaseResult.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store runs entirely in process. Products come from the builder, answers arrive on a
    /// later frame through EngineHost.Later, and a paid purchase gets a made-up Google Play receipt
    /// and transaction ID instead of a store charge.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class PayoutDefinition { public double quantity; }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public PayoutDefinition payout { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type, PayoutDefinition payout = null)
        { this.id = id; this.storeSpecificId = storeSpecificId ?? id; this.type = type; this.payout = payout ?? new PayoutDefinition(); }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        { localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; internal set; } = true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] products) { all = products; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => all.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class StandardPurchasingModule : Extension.IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(Extension.IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null, new ProductMetadata("", "", "", "", 0m));
        internal ConfigurationBuilder AddProduct(string id, ProductType type, PayoutDefinition payout, ProductMetadata metadata)
        {
            products.RemoveAll(p => p.definition.id == id);
            products.Add(new Product(new ProductDefinition(id, id, type, payout), metadata));
            return this;
        }
    }

    /// <summary>The catalog of products the store sells, read from Resources/IAPProductCatalog.json.</summary>
    [Serializable]
    public class ProductCatalog
    {
        [Serializable]
        public class Item
        {
            public string id, title, description, currency;
            public ProductType type;
            public decimal price;
            public double payout;
        }

        public List<Item> allProducts = new List<Item>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            return asset == null ? new ProductCatalog() : JsonUtility.FromJson<ProductCatalog>(asset.text);
        }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            foreach (var item in catalog.allProducts)
                builder.AddProduct(item.id, item.type, new PayoutDefinition { quantity = item.payout },
                    new ProductMetadata(item.price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + item.currency,
                        item.title, item.description, item.currency, item.price));
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Test hook (only tests set it): how the store answers the next purchases; null means paid.</summary>
        public static PurchaseFailureReason? TestPurchaseResult = PurchaseFailureReason.PaymentDeclined;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.ToArray();
            EngineHost.Later(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new Store(listener, products), new Extensions());
            });
        }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

            public void InitiatePurchase(Product product)
            {
                var answer = product == null || !product.availableToPurchase ? PurchaseFailureReason.ProductUnavailable : TestPurchaseResult;
                Debug.Log("Store: purchase " + product?.definition.id + " -> " + (answer?.ToString() ?? "paid"));
                EngineHost.Later(() =>
                {
                    if (answer != null) { listener.OnPurchaseFailed(product, answer.Value); return; }
                    product.transactionID = Guid.NewGuid().ToString("N");
                    string order = JsonConvert.SerializeObject(new
                    {
                        orderId = product.transactionID, packageName = Application.identifier, productId = product.definition.storeSpecificId,
                        purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = product.transactionID,
                    });
                    product.receipt = JsonConvert.SerializeObject(new
                    {
                        Store = "GooglePlay", TransactionID = product.transactionID,
                        Payload = JsonConvert.SerializeObject(new { json = order, signature = "" }),
                    });
                    // The returned PurchaseProcessingResult is dropped, so Pending leaves nothing
                    // waiting for confirmation, unlike real Unity IAP.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }

        class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: no App Store to restore purchases from");
                EngineHost.Later(() => callback?.Invoke(false));
            }
        }
    }
}
