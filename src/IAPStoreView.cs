// Popup selling one store product for real money (the limited diamond offer): its amount, discount and price.
// HandlePurchasingIAP buys the product on show through UnityIAP and gives the result to the caller; the popup's
// own buy button grants the store item's diamonds through RewardManager and closes. Closing runs the caller's
// close callback.
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPStoreView : BoostView
{
    [SerializeField] private Text textAmount;
    [SerializeField] private Text textDiscount;
    [SerializeField] private Text textPrice;
    [SerializeField] private GameObject objectPurchasingOverlay;

    private string iap;
    private string location;
    private Action onClosed;
    private bool purchasing;

    public void ShowPurchaseButton(string iapKey, string location, Action onClosed = null)
    {
        iap = iapKey;
        this.location = location;
        this.onClosed = onClosed;
        DataStoreItem item = DataSheet.StoreItems.GetStoreItemByIAP(iapKey);
        textAmount.text = item != null ? item.value.ToString() : string.Empty;
        textDiscount.text = item != null ? item.discount : string.Empty;
        Product product = UnityIAP.GetProductByIAPId(iapKey);
        textPrice.text = product != null ? product.metadata.localizedPriceString : TSLocalization.GetTranslation("common_buy_btn", true);
        gameObject.SetActive(true);
        objectPurchasingOverlay.SetActive(purchasing);
        StartCoroutine(ShowRoutine());
    }

    // Buys the product last shown; with none shown yet the answer is ProductUnavailable.
    public void HandlePurchasingIAP(Action<TransactionResult> onResult)
    {
        if (string.IsNullOrEmpty(iap))
        {
            if (onResult != null)
            {
                onResult(TransactionResult.ProductUnavailable);
            }
            return;
        }
        purchasing = true;
        objectPurchasingOverlay.SetActive(true);
        UnityIAP.Purchase(iap, result =>
        {
            purchasing = false;
            objectPurchasingOverlay.SetActive(false);
            if (onResult != null)
            {
                onResult(result);
            }
        });
    }

    // The popup's buy button.
    public void OnPress_Purchase()
    {
        if (!IsShowing || purchasing)
        {
            return;
        }
        HandlePurchasingIAP(result =>
        {
            if (result != TransactionResult.Succesfull)
            {
                UnityIAP.ShowErrorPopupForMessage(result);
                return;
            }
            DataStoreItem item = DataSheet.StoreItems.GetStoreItemByIAP(iap);
            SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAP, new DataReward { diamondAmount = item != null ? item.value : 0 }, location);
            Hide();
        });
    }

    public override void Hide()
    {
        StopAllCoroutines();
        base.Hide();
        Action closed = onClosed;
        onClosed = null;
        if (closed != null)
        {
            closed();
        }
    }
}
