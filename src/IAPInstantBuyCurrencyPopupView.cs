// Popup that tops up a missing amount on the spot. Callers pass the price they could not pay; the popup offers
// the data sheet's store items that cover what is missing (the smallest first; the largest when none covers it).
// Diamonds are bought for real money through UnityIAP and come through RewardManager. Gold is paid with
// diamonds; short of diamonds the popup closes and hands the diamond price to the caller (which opens the
// diamond popup). It also sells the no-ads product (DisableAdsButton). Closing runs the caller's close callback.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPInstantBuyCurrencyPopupView : BoostView
{
    [Serializable]
    public class OfferSlot
    {
        public GameObject container;
        public Text textAmount;
        public Text textPrice;
    }

    private const string Location = "Instant Buy Popup";

    [SerializeField] private Text textMissingAmount;
    [SerializeField] private GameObject objectDiamondsTitle;
    [SerializeField] private GameObject objectGoldTitle;
    [SerializeField] private GameObject objectNoAdsTitle;
    [SerializeField] private List<OfferSlot> offerSlots = new List<OfferSlot>();
    [SerializeField] private GameObject objectPurchasingOverlay;

    private enum Offer { Diamonds, Gold, NoAds }

    private readonly List<DataStoreItem> offers = new List<DataStoreItem>();
    private Offer offer;
    private bool purchasing;
    private Action onClosed;
    private Action<int> onNotEnoughDiamonds;

    public void ShowBuyDiamondsPopup(int diamondCost, Action onClosed = null)
    {
        Show(Offer.Diamonds, diamondCost - PlayerData.Currencies.currencyData.diamondAmount, onClosed, null);
    }

    // Every caller passes false as the second argument; no caller shows what true would change.
    public void ShowBuyGoldPopup(int goldCost, bool unusedFlag, Action<int> onNotEnoughDiamonds)
    {
        Show(Offer.Gold, goldCost - PlayerData.Currencies.currencyData.goldAmount, null, onNotEnoughDiamonds);
    }

    public void ShowDisableIAPPack()
    {
        offers.Clear();
        offers.Add(new DataStoreItem { identifier = RewardIdentifiers.NOADSPRODUCT, iap = URIAPIds.NoAdsProduct });
        Open(Offer.NoAds, 0, null, null);
    }

    private void Show(Offer offer, int missing, Action onClosed, Action<int> onNotEnoughDiamonds)
    {
        missing = Mathf.Max(1, missing);
        bool gold = offer == Offer.Gold;
        // Diamonds sell for real money, gold for diamonds.
        List<DataStoreItem> items = DataSheet.StoreItems.data.FindAll(i => i != null && (gold
            ? i.category == "gold" && i.costDiamonds > 0
            : i.category == "diamonds" && !string.IsNullOrEmpty(i.iap)));
        items.Sort((a, b) => a.value.CompareTo(b.value));
        offers.Clear();
        offers.AddRange(items.FindAll(i => i.value >= missing));
        if (offers.Count == 0 && items.Count > 0)
        {
            offers.Add(items[items.Count - 1]);
        }
        Open(offer, missing, onClosed, onNotEnoughDiamonds);
    }

    private void Open(Offer offer, int missing, Action onClosed, Action<int> onNotEnoughDiamonds)
    {
        this.offer = offer;
        this.onClosed = onClosed;
        this.onNotEnoughDiamonds = onNotEnoughDiamonds;
        objectDiamondsTitle.SetActive(offer == Offer.Diamonds);
        objectGoldTitle.SetActive(offer == Offer.Gold);
        objectNoAdsTitle.SetActive(offer == Offer.NoAds);
        SetPurchasing(false);
        textMissingAmount.text = offer == Offer.NoAds ? string.Empty : missing.ToString();
        for (int i = 0; i < offerSlots.Count; i++)
        {
            bool used = i < offers.Count;
            offerSlots[i].container.SetActive(used);
            if (!used)
            {
                continue;
            }
            offerSlots[i].textAmount.text = offer == Offer.NoAds ? string.Empty : offers[i].value.ToString();
            offerSlots[i].textPrice.text = offer == Offer.Gold ? offers[i].costDiamonds.ToString() : PriceOf(ProductOf(offers[i]));
        }
        gameObject.SetActive(true);
        StartCoroutine(ShowRoutine());
    }

    // The buy button of offer slot index.
    public void OnPress_BuyOffer(int index)
    {
        if (!IsShowing || index < 0 || index >= offers.Count || purchasing)
        {
            return;
        }
        DataStoreItem item = offers[index];
        if (offer == Offer.Gold)
        {
            BuyGold(item);
            return;
        }
        SetPurchasing(true);
        UnityIAP.Purchase(ProductOf(item), result => OnPurchased(item, result));
    }

    private void BuyGold(DataStoreItem item)
    {
        string reason = SpilWalletUtil.Reason_ItemBought;
        if (!PlayerData.Currencies.AddDiamonds(-item.costDiamonds, reason, Location, item.identifier))
        {
            Action<int> notEnoughDiamonds = onNotEnoughDiamonds;
            Hide();
            if (notEnoughDiamonds != null)
            {
                notEnoughDiamonds(item.costDiamonds);
            }
            return;
        }
        PlayerData.Currencies.AddGold(item.value, reason, Location);
        SpilWalletUtil.SendWalletEvent(reason);
        Hide();
    }

    private void OnPurchased(DataStoreItem item, TransactionResult transactionResult)
    {
        SetPurchasing(false);
        if (transactionResult != TransactionResult.Succesfull)
        {
            UnityIAP.ShowErrorPopupForMessage(transactionResult);
            return;
        }
        // Any completed purchase turns the ads off (PlayerData.PurchasedAnyIAP); no-ads grants nothing more.
        if (offer != Offer.NoAds)
        {
            SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAP, new DataReward { diamondAmount = item.value }, Location);
        }
        Hide();
    }

    private void SetPurchasing(bool value)
    {
        purchasing = value;
        objectPurchasingOverlay.SetActive(value);
    }

    // While the item's limited offer runs it sells through the offer product.
    private string ProductOf(DataStoreItem item)
    {
        bool offerRunning = !string.IsNullOrEmpty(item.limitedOfferIap) && PlayerData.CooldownTimes.IsOnCooldown(item.limitedOfferKey);
        return offerRunning ? item.limitedOfferIap : item.iap;
    }

    private static string PriceOf(string iap)
    {
        Product product = UnityIAP.GetProductByIAPId(iap);
        return product != null ? product.metadata.localizedPriceString : TSLocalization.GetTranslation("common_buy_btn", true);
    }

    public override void Hide()
    {
        StopAllCoroutines();
        base.Hide();
        Action closed = onClosed;
        onClosed = null;
        onNotEnoughDiamonds = null;
        if (closed != null)
        {
            closed();
        }
    }
}
