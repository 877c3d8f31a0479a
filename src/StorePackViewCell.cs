/*
 * Shows one in-app purchase pack as a store table cell and runs its purchase.
 * StorePackViewCellData pairs the pack with the table handler that owns the cell. When the data
 * changes, the cell fills its title, contents, reward count, sale state and price button. The
 * price button calls OnPress_BuyPack, whose callback grants the pack's rewards, tracks the
 * purchase and reloads the whole table.
 */
#region

using System;
using CaptainPlanetUI;
using Commons.Client.Data;
using Commons.Client.Rewards;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// Carries the handler along with the pack so the cell can ask its table to reload after a
/// successful purchase.
/// </summary>
public class StorePackViewCellData {

    #region Constructors

    public StorePackViewCellData(DataIAPPack pack, StoreTableViewHandler tableViewHandler) {
        this.pack = pack;
        this.tableViewHandler = tableViewHandler;
    }

    #endregion

    #region Properties

    public DataIAPPack pack { get; private set; }

    public StoreTableViewHandler tableViewHandler { get; private set; }

    #endregion
}


public class StorePackViewCell : DataDrivenEnhancedCell<StorePackViewCellData> {

    #region Undefined Fields

    [SerializeField]
    private PackContentsDoubleLine packContents;

    [SerializeField]
    private GameObject amountContainer;

    [SerializeField]
    private GameObject removeAdsContainer;

    [SerializeField]
    private GameObject[] onSaleComponents;

    [SerializeField]
    private GameObject[] notOnSaleComponents;

    [SerializeField]
    private Text productTitleText;

    [SerializeField]
    private Text amountText;

    [SerializeField]
    private TimerDisplay limitedTimeDisplay;

    [SerializeField]
    private ProductPriceButton productPriceButton;

    #endregion

    #region Properties

    private PlayerData PlayerData => GameController.PlayerData;
    private ParsedDataSheet DataSheet => GameController.DataSheet;

    #endregion

    #region Callbacks

    public void OnPress_BuyPack() {
        string iap = data.pack.iap;
        // The result comes back through Callback_IAPPurchase, which reads data again, so the
        // cell's data must still be set when the store answers.
        UnityIAP.Purchase(iap, Callback_IAPPurchase);
    }

    private void Callback_IAPPurchase(TransactionResult transactionResult) {
        // Any result other than success shows an error and returns, so no reward, tracking or
        // reload happens.
        if (transactionResult != TransactionResult.Succesfull) {
            UnityIAP.ShowErrorPopupForMessage(transactionResult);
            return;
        }
        //NOTE: Give the pack rewards
        string rewardKey = DataIAPPackModel.GetPackRewardString(data.pack.id);
        // The pack's reward string is passed as otherPrizes, and the reward manager grants it
        // under the IAPPack source.
        DataReward rewardIntention = new DataReward {otherPrizes = rewardKey};
        SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAPPack, rewardIntention, "Store");

        string iap = data.pack.iap;
        UREvents.TrackBoughtItemInPopup(iap, "StarterPackPopup", PopupEventType.PreviewPopup);
        UREvents.TrackIAPPurchase(iap, "StarterPackPopup", "Pack Preview");

        // Rebuilds the table, so every cell, this one included, redraws against the updated player
        // data.
        data.tableViewHandler.ReloadData();
    }

    #endregion

    #region OnValueChanged

    protected override void OnValueChanged_Data(StorePackViewCellData oldValue, StorePackViewCellData newValue) {
        // With null data the cell keeps whatever it last showed.
        if (newValue == null) {
            return;
        }

        packContents.SetData(new PackContentsLineData(newValue.pack, false));

        DataRewards rewards = DataSheet.Rewards.GetById(newValue.pack.packRewardKey);
        string rewardString = rewards.rewardData.otherPrizes;
        string[] rewardsArray = rewardString.DatasheetSplit();

        productTitleText.text = newValue.pack.titleKey.TSLocalize();

        amountContainer.SetActive(newValue.pack.shouldShowBanner);
        // Counts the entries split from the reward's otherPrizes string, so three entries show
        // "3".
        amountText.text = rewardsArray.Length.ToString();
        // The remove-ads badge shows only while the player has bought no IAP at all.
        removeAdsContainer.SetActive(!PlayerData.PurchasedAnyIAP);

        // A pack counts as on sale while its limitedOfferKey cooldown is running.
        bool isOnSale = PlayerData.CooldownTimes.IsOnCooldown(newValue.pack.limitedOfferKey);

        if (isOnSale) {
            int offerTimeInSeconds = PlayerData.CooldownTimes.GetTimeLeftInSecondsOnCooldown(newValue.pack.limitedOfferKey);
            // Turns the remaining seconds into a local end time, so 3600 seconds left gives an end
            // time one hour from now.
            DateTime offerExpirationTime = DateTime.Now.AddSeconds(offerTimeInSeconds);

            limitedTimeDisplay.SetData(offerExpirationTime);
            foreach (GameObject onSaleComponent in onSaleComponents) {
                onSaleComponent.SetActive(true);
            }
            foreach (GameObject notOnSaleComponent in notOnSaleComponents) {
                notOnSaleComponent.SetActive(false);
            }
        }
        else {
            foreach (GameObject onSaleComponent in onSaleComponents) {
                onSaleComponent.SetActive(false);
            }
            foreach (GameObject notOnSaleComponent in notOnSaleComponents) {
                notOnSaleComponent.SetActive(true);
            }
        }

        productPriceButton.SetData(new ProductPriceButtonData(newValue.pack, OnPress_BuyPack));
    }

    #endregion
}
