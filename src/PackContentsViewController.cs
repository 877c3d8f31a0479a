/*
 * Shows one in-app purchase pack and sells it. Assigning a non-null value to the pack event
 * variable fills the title, the contents lines, the no-ads banner, an optional limited-offer
 * countdown and a price button. Pressing the button shows a blocking overlay and starts a
 * purchase. The callback hides the overlay again and then either shows an error popup or grants
 * the pack's rewards, tracks analytics and leaves the view.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

using ExtensionMethods;

public class PackContentsViewController : TSGUI.TSViewController
{
    // Event variables.
    public readonly EventVariable<PackContentsViewController, DataIAPPack> pack;

    [SerializeField] private Text packTitleText;

    [SerializeField] private TimerDisplay timerLeftDisplay;
    [SerializeField] private GameObject timeOverParent;

    [SerializeField] private GameObject limitedOfferContainer;

    [SerializeField] private GameObject noAdsContainer;
    [SerializeField] private PackContentsDoubleLine packContents;

    [SerializeField] private GameObject objectPurchasingOverlay;

    [SerializeField] private PlayerStatsViewController playerStatsViewController;

    [SerializeField] private ProductPriceButton productPriceButton;

    private bool shouldUpdateTime = false;

    private PackContentsViewController(): base()
    {
        // The event variable belongs to this controller and starts out null, so nothing is shown
        // until a pack is assigned.
        pack = new EventVariable<PackContentsViewController, DataIAPPack>(this, null, false);
    }

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private ResourceLoader ResourceLoader { get { return Singleton<ResourceLoader>.Instance; } }

    #region Unity Event Functions
    /// <summary>
    /// The change handler is attached only while the component is enabled and is removed in
    /// OnDisable.
    /// </summary>
    private void OnEnable()
    {
        pack.onValueChangeImmediate += OnValueChanged_Pack;
    }

    private void OnDisable()
    {
        pack.onValueChangeImmediate -= OnValueChanged_Pack;
    }
    #endregion

    void OfferTimeIsOver()
    {
        shouldUpdateTime = false;
        timerLeftDisplay.gameObject.SetActive(false);
        timeOverParent.gameObject.SetActive(true);
    }
    

    #region Data Setters
    private void OnValueChanged_Pack(DataIAPPack oldValue, DataIAPPack newValue)
    {
        // A null pack leaves whatever was shown before on screen.
        if (newValue == null)
            return;
        
        // Pack Title
        noAdsContainer.SetActive(!PlayerData.PurchasedAnyIAP);

        // Turns the remaining cooldown seconds into an absolute local end time for the timer, so
        // 3600 seconds left at 10:00:00 gives 11:00:00.
        packTitleText.text = TSLocalization.GetTranslation(newValue.titleKey, true);

        // Pack Contents
        packContents.SetData(new PackContentsLineData(newValue, true));

        // Timer
        if (PlayerData.CooldownTimes.IsOnCooldown(newValue.limitedOfferKey))
        {
            limitedOfferContainer.SetActive(true);

            int secondsLeft = PlayerData.CooldownTimes.GetTimeLeftInSecondsOnCooldown(newValue.limitedOfferKey);
            DateTime offerEndTime = DateTime.Now.AddSeconds(secondsLeft);
            timerLeftDisplay.SetData(offerEndTime);
        }
        else
            limitedOfferContainer.SetActive(false);

        // The button gets the pack together with OnPress_BuyPack as its press callback.
        productPriceButton.SetData(new ProductPriceButtonData(newValue,
                                                             OnPress_BuyPack));
    }

    public void OnPress_BuyPack()
    {

        // The overlay stays up until Callback_PurchaseIAP hides it, whatever the result.
        objectPurchasingOverlay.SetActive(true);
        // Reads pack.value, so a pack must already be assigned when the button is pressed.
        string productID = pack.value.GetNewIAPPrice();
        UnityIAP.Purchase(productID, Callback_PurchaseIAP);
    }

    private void Callback_PurchaseIAP(TransactionResult transactionResult)
    {
        objectPurchasingOverlay.SetActive(false);

        // Any result other than success shows the error popup and returns before any reward is
        // granted.
        if (transactionResult != TransactionResult.Succesfull)
        {
            UnityIAP.ShowErrorPopupForMessage(transactionResult);
            return;
        }

        // The reward is built from the pack's id and passed only as the otherPrizes string.
        string packString = DataIAPPackModel.GetPackRewardString(pack.value.id);
        DataReward dataReward = new DataReward { otherPrizes = packString };

        // Reward the items to the player.
        SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAPPack,
                                                            dataReward,
                                                            "Store",
                                                            string.Empty,
                                                            null,
                                                            0,
                                                            false);

        // Analytics.
        string iapPrice = pack.value.GetNewIAPPrice();
        UREvents.TrackBoughtItemInPopup(iapPrice, "StarterPackPopup", PopupEventType.PreviewPopup);
        UREvents.TrackIAPPurchase(iapPrice, "StarterPackPopup", "Pack Preview");

        // Closes the view once the rewards have been granted and tracked.
        Back();
    }
    #endregion
}
