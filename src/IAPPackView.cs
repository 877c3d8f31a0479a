// Panel over the selection screen showing one pack (title, contents, price) with either a preview button or a
// buy button. The preview button hands over to the caller; the buy button purchases the pack through UnityIAP,
// grants its contents through RewardManager, closes and tells the caller. Closing runs the caller's close
// callback.
using System;
using UnityEngine;
using UnityEngine.UI;

public class IAPPackView : BoostView
{
    [SerializeField] private Text textTitle;
    [SerializeField] private PackContentsDoubleLine packContents;
    [SerializeField] private GameObject objectPreviewButton;
    [SerializeField] private GameObject objectPurchaseButton;
    [SerializeField] private ProductPriceButton productPriceButton;
    [SerializeField] private GameObject objectPurchasingOverlay;

    private DataIAPPack pack;
    private string location;
    private Action onAction;
    private Action onClosed;
    private bool purchasing;

    // selectedIdentifier (the skin on show in the selection screen) changes nothing here.
    public void ShowPreviewButton(int packId, string location, string selectedIdentifier, Action onPreview, Action onClose)
    {
        Show(packId, location, true, onPreview, onClose);
    }

    public void ShowPurchaseButton(int packId, string location, string selectedIdentifier, Action onPurchased, Action onClose)
    {
        Show(packId, location, false, onPurchased, onClose);
    }

    private void Show(int packId, string location, bool preview, Action onAction, Action onClosed)
    {
        pack = DataSheet.IAPPacks.GetById(packId);
        if (pack == null)
        {
            Debug.LogError("IAPPackView: no pack with id " + packId);
            return;
        }
        this.location = location;
        this.onAction = onAction;
        this.onClosed = onClosed;
        gameObject.SetActive(true);
        textTitle.text = TSLocalization.GetTranslation(pack.titleKey, true);
        packContents.SetData(new PackContentsLineData(pack, false));
        objectPurchasingOverlay.SetActive(purchasing);
        objectPreviewButton.SetActive(preview);
        objectPurchaseButton.SetActive(!preview);
        if (!preview)
        {
            productPriceButton.SetData(new ProductPriceButtonData(pack, OnPress_Purchase));
        }
        StartCoroutine(ShowRoutine());
    }

    public void OnPress_Preview()
    {
        if (IsShowing && onAction != null)
        {
            onAction();
        }
    }

    public void OnPress_Purchase()
    {
        if (!IsShowing || purchasing)
        {
            return;
        }
        purchasing = true;
        objectPurchasingOverlay.SetActive(true);
        UnityIAP.Purchase(pack.GetNewIAPPrice(), OnPurchased);
    }

    private void OnPurchased(TransactionResult transactionResult)
    {
        purchasing = false;
        objectPurchasingOverlay.SetActive(false);
        if (transactionResult != TransactionResult.Succesfull)
        {
            UnityIAP.ShowErrorPopupForMessage(transactionResult);
            return;
        }
        DataReward reward = new DataReward { otherPrizes = DataIAPPackModel.GetPackRewardString(pack.id) };
        SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAPPack, reward, location);
        Action purchased = onAction;
        Hide();
        if (purchased != null)
        {
            purchased();
        }
    }

    public override void Hide()
    {
        StopAllCoroutines();
        base.Hide();
        Action closed = onClosed;
        onAction = null;
        onClosed = null;
        if (closed != null)
        {
            closed();
        }
    }
}
