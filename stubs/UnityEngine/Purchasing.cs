// Stand-in for Unity IAP's UnityEngine.Purchasing (products, store initialization and purchases) and
// UnityEngine.Purchasing.Security receipts. A plain billing stand-in: initialization succeeds with the products
// asked for (the store knows no prices: metadata is empty); every purchase answers unpaid (OnPurchaseFailed with
// PaymentDeclined, or ProductUnavailable for an unknown id) and no product is owned (no receipt). Only a test's
// own call to UnityPurchasing.MarkBoughtForTests makes the next purchase of that product succeed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; set; } = true;
        public string transactionID { get; set; }
        public string receipt { get; set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products[id] = type; return this; }
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paidForTests = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(p => new Product(new ProductDefinition(p.Key, p.Key, p.Value), new ProductMetadata("", "", "", "", 0m)));
            // OnInitialized is called synchronously, before Initialize returns, unlike Unity IAP,
            // where it arrives later from the store.
            listener.OnInitialized(new Store(listener, new ProductCollection(products.ToArray())));
        }

        // For tests only: the store answers the next purchase of this product as paid, and the product gets a receipt.
        public static void MarkBoughtForTests(string productId) { paidForTests.Add(productId); }

        sealed class Store : IStoreController
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                if (!paidForTests.Remove(productId)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = product.receipt = Guid.NewGuid().ToString("N");
                // The PurchaseProcessingResult is ignored, so answering Pending changes nothing
                // here, unlike Unity IAP, which keeps a pending purchase open until it is
                // confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseTime)
        {
            this.productID = productID; this.transactionID = transactionID; this.packageName = packageName; this.purchaseToken = purchaseToken; purchaseDate = purchaseTime;
        }
        public string productID { get; }
        public string transactionID { get; }
        public string packageName { get; }
        public string purchaseToken { get; }
        public DateTime purchaseDate { get; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public string originalTransactionIdentifier { get; set; }
        public DateTime purchaseDate { get; set; }
        public DateTime originalPurchaseDate { get; set; }
    }
}
