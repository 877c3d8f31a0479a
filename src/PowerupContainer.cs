/*
 * Drives the purchase-or-use panel for a single powerup type, choosing which of its button
 * containers to show. On enable it reads from the level manager whether the powerup is already
 * active, fills the name, cost, image and price texts, then lays out the containers. While enabled
 * it listens for rewarded-ad availability, and each availability change lays the containers out
 * again. The button handlers grant and/or apply the powerup through GivePowerup and ApplyPowerup.
 * ApplyPowerup stores the level manager's result in purchased, so the next layout shows the
 * purchased state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupContainer : MonoBehaviour {

    /// <summary>
    /// The amount of diamonds it costs to buy a powerup.
    /// </summary>
    protected const int DIAMOND_COST_POWERUP = 2;

    [SerializeField]
    private PowerupType powerupType;

    [SerializeField]
    private IAPStoreView storeIAPPopupView;
    [SerializeField]
    private IAPInstantBuyCurrencyPopupView instantBuyDiamondsView;

    [SerializeField]
    private Text powerupNameText;

    [SerializeField]
    private Text diamondCostText;
    [SerializeField]
    private Image powerupImage;

    [SerializeField]
    private GameObject amountIndicator;
    [SerializeField]
    private Text amountIndicatorText;

    [SerializeField]
    private GameObject watchAdContainer;
    [SerializeField]
    private GameObject buyWithDiamondsContainer;
    [SerializeField]
    private GameObject getFreeContainer;

    [SerializeField]
    private GameObject buyIAPContainer;
    [SerializeField]
    private Text IAPPriceText;

    [SerializeField]
    private GameObject purchasedContainer;

    private bool purchased;
    /// <summary>
    /// Starts true, so until an availability callback arrives the trial branch offers the watch-ad
    /// button rather than the diamond button.
    /// </summary>
    private bool adAvailable = true;

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    #region MonoBehaviour
    private void OnEnable()
    {
        // Paired with the unregister call in OnDisable; the callbacks touch this panel's
        // containers, so they are only registered while it is enabled.
        SpilAds.RegisterRewardedAdCallbacks(OnVideoAdAvailable, OnVideoAdNotAvailable);

        // Types without a case here, such as Turbo, leave purchased at whatever value it already
        // held.
        switch (powerupType)
        {
            case PowerupType.CoinDoubler:
                purchased = SingleSceneSingleton<LevelManager>.Instance.CoinDoublerIsActive;
                break;
            case PowerupType.Shield:
                purchased = SingleSceneSingleton<LevelManager>.Instance.ShieldIsActive;
                break;
            case PowerupType.SuperHero:
                purchased = SingleSceneSingleton<LevelManager>.Instance.SuperHeroPowerupIsActive;
                break;
        }

        Refresh();
        SetContainers();
    }

    private void OnDisable()
    {
        SpilAds.UnregisterRewardedAdCallbacks(OnVideoAdAvailable, OnVideoAdNotAvailable);
    }
    #endregion

    private void Refresh()
    {
        diamondCostText.text = DIAMOND_COST_POWERUP.ToString();
        powerupNameText.text = TSLocalization.GetTranslation(powerupType.GetPowerupTitleLocalizationKey(), true);
        powerupImage.sprite = powerupType.GetPowerupSprite();

        var iapIdentifier = powerupType.IAPIdentifier();

        // The price text is only written when the type has an IAP identifier and Unity IAP is
        // initialized; otherwise it keeps its current text. A missing product falls back to the
        // localized buy label.
        if (!string.IsNullOrEmpty(iapIdentifier) && UnityIAP.IsInitialized)
        {
            var product = UnityIAP.GetProductByIAPId(iapIdentifier);
            IAPPriceText.text = product != null ? product.metadata.localizedPriceString : TSLocalization.GetTranslation("common_buy_btn", true);
        }
    }

    /// <summary>
    /// Branches are tried in priority order: already purchased, then free (only when a free
    /// container is assigned), then trial uses left, then IAP. When the last branch finds no IAP
    /// identifier, nothing is changed and the containers keep their previous state.
    /// </summary>
    private void SetContainers()
    {
        if (purchased)
        {
            purchasedContainer.SetActive(true);

            watchAdContainer.SetActive(false);
            buyWithDiamondsContainer.SetActive(false);
            if (buyIAPContainer != null) buyIAPContainer.SetActive(false);

            if (getFreeContainer != null)
            {
                amountIndicator.SetActive(false);
                getFreeContainer.SetActive(false);
            }
        }
        else if (getFreeContainer != null && powerupType.IsFree())
        {
            getFreeContainer.SetActive(true);

            // IsFree is true for SuperHero once the ride "RI_SuperheroMan_Skin01" is unlocked,
            // even with a count of zero. In that case the count indicator is left as it was
            // instead of being shown.
            if (powerupType != PowerupType.SuperHero || !GameController.PlayerData.RideUnlocks.HasUnlocked("RI_SuperheroMan_Skin01"))
            {
                amountIndicator.SetActive(true);
                amountIndicatorText.text = PlayerData.Powerups.GetPowerupCount(powerupType).ToString();
            }

            purchasedContainer.SetActive(false);
            watchAdContainer.SetActive(false);
            buyWithDiamondsContainer.SetActive(false);
            if (buyIAPContainer != null) buyIAPContainer.SetActive(false);
        }
        else if (powerupType.HasTrialUsesLeft())
        {
            // The ad and diamond buttons are mutually exclusive. For example, after
            // OnVideoAdNotAvailable the diamond button shows in place of the ad button.
            watchAdContainer.SetActive(adAvailable);
            buyWithDiamondsContainer.SetActive(!adAvailable);
            purchasedContainer.SetActive(false);

            if (getFreeContainer != null)
            {
                amountIndicator.SetActive(false);
                getFreeContainer.SetActive(false);
            }

            if (buyIAPContainer != null) buyIAPContainer.SetActive(false);
        }
        else
        {
            var iapIdentifier = powerupType.IAPIdentifier();

            if (!string.IsNullOrEmpty(iapIdentifier))
            {
                buyIAPContainer.SetActive(true);
                watchAdContainer.SetActive(false);
                purchasedContainer.SetActive(false);
                buyWithDiamondsContainer.SetActive(false);

                if (getFreeContainer != null)
                {
                    amountIndicator.SetActive(false);
                    getFreeContainer.SetActive(false);
                }
            }
        }
    }

    private void OnVideoAdAvailable()
    {
        adAvailable = true;
        SetContainers();
    }

    private void OnVideoAdNotAvailable()
    {
        adAvailable = false;
        SetContainers();
    }

    public void OnPress_WatchAd()
    {
        FabricEvents.LogShowVideoAdEvent("Powerup");
        UREvents.TrackShowVideoAdEvent("Powerup");

        // Only a successful ad grants one powerup and applies it at once. A failed or skipped ad
        // changes nothing.
        SpilAds.ShowRewardedAd(succes =>
        {
            if (succes)
            {
                GivePowerup("Watched Ad");

                // Apply directly
                ApplyPowerup();
            }
        });
    }

    public void OnPress_BuyWithDiamonds()
    {
        // When the player has fewer than 2 diamonds, no diamonds are spent. If the limited diamond
        // offer is on cooldown, the store popup is shown for that offer's IAP. Otherwise the
        // instant-buy popup is shown for the 2-diamond cost.
        if (!PlayerData.Currencies.HasEnoughDiamondsForValue(DIAMOND_COST_POWERUP))
        {
            var limitedDiamondsStoreIAP = this.DataSheet.StoreItems.GetStoreIAPByLimitedOffeyKey("limited_offer_diamonds");

            if (PlayerData.CooldownTimes.IsOnCooldown("limited_offer_diamonds"))
            {
                storeIAPPopupView.ShowPurchaseButton(limitedDiamondsStoreIAP, "Powerup");
            }
            else
            {
                instantBuyDiamondsView.ShowBuyDiamondsPopup(DIAMOND_COST_POWERUP);
            }
        }
        else
        {
            // Passing the negated cost deducts 2 diamonds. The returned flag gates both the wallet
            // event and granting the powerup.
            var purchasedSuccesfully = PlayerData.Currencies.AddDiamonds(-DIAMOND_COST_POWERUP, SpilWalletUtil.Reason_ItemBought, "Powerup", powerupType.GetIdentifier(), true, false, true);

            if (purchasedSuccesfully)
            {
                SpilWalletUtil.SendWalletEvent(SpilWalletUtil.Reason_ItemBought);

                GivePowerup("Powerup Used");

                // Apply directly
                ApplyPowerup();
            }
        }
    }

    public void OnPress_GetFree()
    {
        // Nothing is added to the inventory here; this path relies on the existing count or unlock
        // that made IsFree true.
        ApplyPowerup();
    }

    public void OnPress_BuyIAPForPowerup()
    {
        storeIAPPopupView.HandlePurchasingIAP(Callback_IAPPurchase);
    }

    private void Callback_IAPPurchase(TransactionResult transactionResult)
    {
        // A successful purchase rewards Constants.SUPERHERO_CH_SEX as an other prize. The source
        // is IAPPack when the data sheet finds an IAP pack for that key, and IAP when the lookup
        // returns -1. The texts and containers are then refreshed, so the free branch can take
        // over.
        if (transactionResult == TransactionResult.Succesfull)
        {
            var reward = new DataReward()
            {
                otherPrizes = Constants.SUPERHERO_CH_SEX
            };
            UREvents.TrackIAPPurchase(powerupType.IAPIdentifier(), "Powerup", "IAP Store Popup");

            // Reward player
            var rewardSource = RewardSource.IAP;
            var iapPack = GameController.DataSheet.IAPPacks.GetIdByIdentifier(Constants.SUPERHERO_CH_SEX);
            if (iapPack != -1) rewardSource = RewardSource.IAPPack;

            SingleSceneSingleton<RewardManager>.Instance.Reward(rewardSource, reward, "Powerup", string.Empty);

            Refresh();
            SetContainers();
        }
        else
        {
            UnityIAP.ShowErrorPopupForMessage(transactionResult);
        }
    }

    protected void GivePowerup(string reason)
    {
        PlayerData.Powerups.AddPowerupCount(powerupType.GetIdentifier(), 1, reason, "Powerup");
    }

    protected void ApplyPowerup()
    {
        // If the level manager returns false, purchased is false and the panel stays in its buy
        // state.
        purchased = SingleSceneSingleton<LevelManager>.Instance.OnPowerupUsed(powerupType.GetIdentifier());

        SetContainers();

        if (Singleton<GameController>.Instance.GameMode == GameMode.Normal)
        {
            // The powerup counts as used at start only when a LevelManager exists and its game
            // time is exactly zero.
            var usedAtStart = SingleSceneSingleton<LevelManager>.Exists && SingleSceneSingleton<LevelManager>.Instance.GameTime == 0f;
            UREvents.TrackNormalGamePowerup(powerupType.ToString(), usedAtStart);
        }
    }
}
