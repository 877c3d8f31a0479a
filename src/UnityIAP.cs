// The game's singleton over Unity IAP: initializes the store with every product the game sells (URIAPIds and
// the data sheet's products), buys a product answering a TransactionResult, keeps the VIP subscription in
// step with the store's receipts, and shows the error popup for a failed result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAP : Singleton<UnityIAP>, IStoreListener
{
    public static event Action OnVIPSubscriptionUpdated;

    [NonSerialized] public EventVariable<UnityIAP, bool> isInitialized;

    IStoreController store;
    Action<TransactionResult> pendingPurchase;

    public static bool IsInitialized => Instance.isInitialized.value;

    void Awake()
    {
        isInitialized = new EventVariable<UnityIAP, bool>(this, false);
    }

    // The data sheet names products and the player data holds the subscription, so both must be loaded first.
    IEnumerator Start()
    {
        while (GameController.DataSheet == null || GameController.PlayerData == null) { yield return null; }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        var sheet = GameController.DataSheet;
        Add(builder, ProductType.Consumable, URIAPIds.StoreProducts.Concat(sheet.StoreItems.data.SelectMany(i => new[] { i.iap, i.limitedOfferIap })));
        Add(builder, ProductType.NonConsumable, URIAPIds.PackProducts.Concat(URIAPIds.CharacterProducts).Concat(URIAPIds.RideProducts).Concat(URIAPIds.MiscProducts)
            .Concat(URIAPIds.FakeProducts).Append(URIAPIds.NoAdsProduct)
            .Concat(sheet.IAPPacks.data.SelectMany(p => new[] { p.iap, p.iapOldPrice, p.limitedOfferIap }))
            .Concat(sheet.Characters.AvailableCharacters.Select(c => c.iap)).Concat(sheet.Rides.AvailableRides.Select(r => r.iap)));
        Add(builder, ProductType.Subscription, URIAPIds.VIPSubscriptionProducts.Concat(URIAPIds.OldVIPSubscriptionProducts));
        UnityPurchasing.Initialize(this, builder);
    }

    static void Add(ConfigurationBuilder builder, ProductType type, IEnumerable<string> ids)
    {
        foreach (string id in ids.Where(id => !string.IsNullOrEmpty(id))) { builder.AddProduct(id, type); }
    }

    public static Product GetProductByIAPId(string iapId)
    {
        return IsInitialized ? Instance.store.products.WithID(iapId) : null;
    }

    public static void Purchase(string iapId, Action<TransactionResult> callback)
    {
        UnityIAP iap = Instance;
        if (!IsInitialized) { callback?.Invoke(TransactionResult.NotInitialized); return; }
        if (iap.pendingPurchase != null) { callback?.Invoke(TransactionResult.ExistingPurchasePending); return; }
        iap.pendingPurchase = callback ?? (result => { });
        iap.store.InitiatePurchase(iapId);
    }

    // Nothing is restored beyond what the store's receipts hold: the subscription is brought in step with them.
    public void RestorePurchases(Action<bool> callback)
    {
        if (IsInitialized) { UpdateVIPSubscription(); }
        callback?.Invoke(IsInitialized);
    }

    public static void ShowErrorPopupForMessage(TransactionResult result)
    {
        switch (result)
        {
            case TransactionResult.Succesfull:
            case TransactionResult.UserCanceled: return;
            case TransactionResult.ExistingPurchasePending: PopupUtil.Show(PopupUtil.POPUP_ERROR_IAP_PURCHASE_PENDING); return;
            case TransactionResult.ProductUnavailable: PopupUtil.Show(PopupUtil.POPUP_ERROR_IAP_PRODUCT_UNAVAILABLE); return;
            case TransactionResult.NotInitialized:
            case TransactionResult.PurchasingUnavailable: PopupUtil.Show(PopupUtil.POPUP_ERROR_IAP_PURCHASE_UNAVAILABLE); return;
            case TransactionResult.SaveFailed: PopupUtil.Show(PopupUtil.POPUP_ERROR_IAP_SAVE_FAILED); return;
            case TransactionResult.NoInternet: PopupUtil.Show(PopupUtil.POPUP_ERROR_NO_INTERNET); return;
            default: PopupUtil.Show(PopupUtil.POPUP_ERROR_GENERIC); return;
        }
    }

    public void OnInitialized(IStoreController controller)
    {
        store = controller;
        UpdateVIPSubscription();
        isInitialized.value = true;
    }

    // A paid purchase: the player now counts as a payer (no interstitials), and a subscription turns VIP on.
    // The caller grants the product's rewards on TransactionResult.Succesfull.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        GameController.PlayerData.PurchasedAnyIAP = true;
        UpdateVIPSubscription();
        Answer(TransactionResult.Succesfull);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Answer(reason.ToTransactionResult());
    }

    void Answer(TransactionResult result)
    {
        Action<TransactionResult> callback = pendingPurchase;
        pendingPurchase = null;
        callback?.Invoke(result);
    }

    void UpdateVIPSubscription()
    {
        bool hasVIP = URIAPIds.VIPSubscriptionProducts.Concat(URIAPIds.OldVIPSubscriptionProducts).Any(id => store.products.WithID(id)?.hasReceipt == true);
        if (GameController.PlayerData.HasVIPSubscription == hasVIP) { return; }
        GameController.PlayerData.HasVIPSubscription = hasVIP;
        OnVIPSubscriptionUpdated?.Invoke();
    }
}
