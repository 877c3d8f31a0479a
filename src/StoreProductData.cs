/*
 * Holds what a store cell shows for one product: category, title, costs, image and IAP product id.
 * The pack constructor resolves store prices at once, swapping to the limited-offer product while
 * its cooldown key is active. The store-item constructor only copies the sheet fields, leaving
 * money costs null. An ApplyIAPData overload then fills in the localized price and description
 * from a store Product, or uses the translated buy label when the Product is null.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoreProductData
{
    public string category;
    public string storeCellType;
    public string title;
    public int value;
    public string description;
    /// <summary>
    /// Stays null whenever no earlier price is resolved.
    /// </summary>
    public ObscuredString oldMoneyCost;
    public ObscuredString moneyCost;
    public ObscuredInt diamondCost;
    public ObscuredInt goldCost;
    public string limitedOfferKey;
    public ObscuredString limitedOfferIap;
    public ObscuredString iap;
    public string productImagePath;
    public string discount;

    public DataIAPPack pack;
    public DataRide ride;

    public StoreProductData()
    {
    }

    public StoreProductData(DataIAPPack pack)
    {
        // Defaults to the pack's configured old-price product. The limited-offer branch replaces
        // it below.
        string oldPriceIap = pack.iapOldPrice;

        category = "pack";
        storeCellType = "pack";
        title = TSLocalization.GetTranslation(pack.titleKey);
        iap = pack.iap;
        diamondCost = 0;
        goldCost = 0;

        // While the offer key is on cooldown, the offer product is sold and the regular pack
        // product becomes the old price. This needs both offer fields to be non-empty.
        if(!string.IsNullOrEmpty(pack.limitedOfferKey) && !string.IsNullOrEmpty(pack.limitedOfferIap) && PlayerData.CooldownTimes.IsOnCooldown(pack.limitedOfferKey))
        {
            iap = pack.limitedOfferIap;
            oldPriceIap = pack.iap;
        }

        var iapProduct = UnityIAP.GetProductByIAPId(iap);
        var iapOldProduct = UnityIAP.GetProductByIAPId(oldPriceIap);

        if(iapProduct != null)
        {
            description = iapProduct.metadata.localizedDescription;
            moneyCost = iapProduct.metadata.localizedPriceString;

            if(iapOldProduct != null)
            {
                // Uses the numeric localizedPrice rather than the formatted price string, so this
                // value is a plain number.
                oldMoneyCost = iapOldProduct.metadata.localizedPrice.ToString();
            }
        }
        else
        {
            // If the product is not found in the store, the buy label stands in for the price and
            // no description is set.
            moneyCost = TSLocalization.GetTranslation("common_buy_btn");
            oldMoneyCost = null;
        }

        this.pack = pack;
    }

    public StoreProductData(DataStoreItem item, string productImagePath, bool isVideoCell = false)
    {
        // we want to map all diamond store items to diamond store cells. However, the item still knows what it is (has the category diamond)!
        category = item.category;
        storeCellType = item.storeCellType;

        // just put the value and the image, no title
        if(category == "diamonds")
        {
            title = item.value.ToString();
        }
        else if(category == "gold")
        {
            title = item.value.ToString();
        }
        else
        {
            title = item.value.ToString();
        }

        value = item.value;
        moneyCost = null;
        oldMoneyCost = null;
        diamondCost = item.costDiamonds;
        goldCost = item.costGold;
        iap = item.iap;
        limitedOfferKey = item.limitedOfferKey;
        limitedOfferIap = item.limitedOfferIap;
        discount = item.discount;

        this.productImagePath = productImagePath;
    }

    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    /// <summary>
    /// Always switches the category to "diamonds" when a product is given. If oldIapItem is also
    /// given, the id and price come from oldIapItem, while iapItem supplies the old price and the
    /// description. Both overloads clear the diamond and gold costs only for a non-null product.
    /// </summary>
    public void ApplyIAPData(Product iapItem, Product oldIapItem)
    {
        if(iapItem == null)
        {
            description = TSLocalization.GetTranslation("common_buy_btn");
            moneyCost = TSLocalization.GetTranslation("common_buy_btn");
            oldMoneyCost = null;
            iap = null;
        }
        else
        {
            category = "diamonds";
            description = iapItem.metadata.localizedDescription;

            if(oldIapItem != null)
            {
                oldMoneyCost = iapItem.metadata.localizedPrice.ToString();
                iap = oldIapItem.definition.id;
                moneyCost = oldIapItem.metadata.localizedPriceString;
            }
            else
            {
                iap = iapItem.definition.id;
                oldMoneyCost = null;
                moneyCost = iapItem.metadata.localizedPriceString;
            }

            diamondCost = 0;
            goldCost = 0;
        }
    }

    /// <summary>
    /// Unlike the overload above, this leaves category and oldMoneyCost unchanged when a product is
    /// given.
    /// </summary>
    internal void ApplyIAPData(Product iapItem)
    {
        if(iapItem == null)
        {
            description = TSLocalization.GetTranslation("common_buy_btn");
            moneyCost = TSLocalization.GetTranslation("common_buy_btn");
            oldMoneyCost = null;
            iap = null;
        }
        else
        {
            description = iapItem.metadata.localizedDescription;
            moneyCost = iapItem.metadata.localizedPriceString;
            diamondCost = 0;
            goldCost = 0;
            iap = iapItem.definition.id;
        }
    }
}
