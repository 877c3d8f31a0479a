/*
 * Collects store receipts into a serializable list of per-purchase items, turning Google Play and
 * Apple receipt types into one common shape. AddReceipt picks the matching constructor by the
 * receipt's runtime type, while AddEditorReceipt builds an item straight from a Product and works
 * only inside the editor. Nothing here assigns isValidPurchase, so its value comes from whoever
 * fills this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

[Serializable]
public class ProductReceiptData
{
    [Serializable]
    public class ProductReceiptItem
    {
        public string productId;

        public string transactionId;

        public string purchaseToken;

        public string originalTransactionId;

        public DateTime originalPurchaseDate;

        public ProductReceiptItem(GooglePlayReceipt receipt)
        {
            productId = receipt.productID;
            transactionId = receipt.transactionID;
            purchaseToken = receipt.purchaseToken;
            // Google Play receipts are read for no separate original id here, so the transaction
            // id is stored in both fields.
            originalTransactionId = receipt.transactionID;
            originalPurchaseDate = receipt.purchaseDate;
        }

        public ProductReceiptItem(AppleInAppPurchaseReceipt receipt)
        {
            productId = receipt.productID;
            transactionId = receipt.transactionID;
            // Apple receipts supply no purchase token on this path, so it is kept as an empty
            // string rather than null.
            purchaseToken = string.Empty;
            originalTransactionId = receipt.originalTransactionIdentifier;
            originalPurchaseDate = receipt.originalPurchaseDate;
        }

        public ProductReceiptItem(Product product)
        {
            // Outside the editor this throws. Inside it, originalTransactionId stays null and
            // originalPurchaseDate keeps DateTime's default value.
            if (!Application.isEditor)
            {
                throw new Exception("Cannot create ProductReceiptItem using product outside of editor!");
            }
            productId = product.definition.id;
            transactionId = product.transactionID;
            purchaseToken = string.Empty;
        }
    }

    public bool isValidPurchase;

    public List<ProductReceiptItem> items = new List<ProductReceiptItem>();

    public void AddReceipt(IPurchaseReceipt receipt)
    {
        GooglePlayReceipt googlePlayReceipt = receipt as GooglePlayReceipt;
        if (googlePlayReceipt != null)
        {
            items.Add(new ProductReceiptItem(googlePlayReceipt));
            return;
        }
        // A receipt of any other type, or null, fails both casts and adds no item.
        AppleInAppPurchaseReceipt appleInAppPurchaseReceipt = receipt as AppleInAppPurchaseReceipt;
        if (appleInAppPurchaseReceipt != null)
        {
            items.Add(new ProductReceiptItem(appleInAppPurchaseReceipt));
        }
    }

    public void AddEditorReceipt(Product product)
    {
        items.Add(new ProductReceiptItem(product));
    }
}
