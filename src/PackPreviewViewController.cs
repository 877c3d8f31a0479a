// The pack preview screen: a pack's title, contents and price, with a buy button. The purchase goes through
// UnityIAP; on success the pack's contents come through RewardManager and the screen closes.
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class PackPreviewViewController : TSViewController
{
    [SerializeField] private Text textTitle;
    [SerializeField] private PackContentsDoubleLine packContents;
    [SerializeField] private ProductPriceButton productPriceButton;
    [SerializeField] private GameObject objectPurchasingOverlay;

    private DataIAPPack pack;
    private bool purchasing;
    // Where the preview was opened from, e.g. "Promo Popup ( Coming from gameplay )"; the reward is booked there.
    private string location;

    // selectedIdentifier (the skin on show in the selection screen, null from the promo) changes nothing here.
    public void SetData(DataIAPPack pack, string location, string selectedIdentifier)
    {
        this.pack = pack;
        this.location = location;
        if (pack == null)
        {
            return;
        }
        objectPurchasingOverlay.SetActive(purchasing);
        textTitle.text = TSLocalization.GetTranslation(pack.titleKey, true);
        packContents.SetData(new PackContentsLineData(pack, true));
        productPriceButton.SetData(new ProductPriceButtonData(pack, OnPress_BuyPack));
    }

    public void OnPress_BuyPack()
    {
        if (pack == null || purchasing)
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
        Back();
    }

    public override void Back()
    {
        if (purchasing)
        {
            return;
        }
        base.Back();
    }
}
