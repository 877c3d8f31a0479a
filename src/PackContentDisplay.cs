/*
 * Shows one in-app pack offer: its name, promotional text, contents, an optional countdown and a
 * no-ads banner. When isVisible turns true, TryGetDisplayDataForContents picks the offer and
 * SetData passes it on, and OnValueChanged_Data fills the widgets from it. SetContentVisibility
 * then shows the container only while the display is visible and holds data. In Update, keys step
 * through pack ids by hand and apply or clear the shown pack.
 */
using System;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;
using static DataWares;

/// <summary>
/// Carries the pack to show and, when built with a date, the moment its offer ends.
/// </summary>
public class PackContentDiplayData
{
    public readonly DataIAPPack pack;
    public readonly bool showTime;
    public readonly DateTime validUnTill;

    public PackContentDiplayData(DataIAPPack pack, DateTime validUnTill)
    {
        this.pack = pack;
        this.validUnTill = validUnTill;
        showTime = true;
    }

    /// <summary>
    /// Leaves validUnTill at the default DateTime; showTime false hides the timer container.
    /// </summary>
    public PackContentDiplayData(DataIAPPack pack)
    {
        this.pack = pack;
        showTime = false;
    }
}

public class PackContentDisplay : DataDrivenUI<PackContentDiplayData>
{
    private PlayerData PlayerData => GameController.PlayerData;
    private ParsedDataSheet DataSheet => GameController.DataSheet;

    /// <summary>
    /// Starts false and is subscribed to only while the component is enabled.
    /// </summary>
    public readonly EventVariable<PackContentDisplay, bool> isVisible;

    [SerializeField] private PackContentsSingleLine packContentsDisplay;
    [SerializeField] private PackContentDisplayContainer contentsParent;

    [SerializeField] private Text packNameText;
    [SerializeField] private Text promotionalText;

    [SerializeField] private GameObject timerDisplayContainer;
    [SerializeField] private GameObject noAdsContainer;

    [SerializeField] private TimerDisplay timerDisplay;

    /// <summary>
    /// Objects cleared and destroyed whenever non-null data arrives; the list is created in Awake.
    /// </summary>
    private List<GameObject> displayInstances;

    /// <summary>
    /// Pack id that the M, N and C keys start from.
    /// </summary>
    private int cheatPackID = 5;

    protected PackContentDisplay()
    {
        isVisible = new EventVariable<PackContentDisplay, bool>(this, false);
    }

    private void Awake()
    {
        displayInstances = new List<GameObject>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        isVisible.onValueChangeImmediate += OnValueChanged_IsVisible;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        isVisible.onValueChangeImmediate -= OnValueChanged_IsVisible;
    }

    /// <summary>
    /// Null data skips all widget updates and only hides the content through SetContentVisibility.
    /// </summary>
    protected override void OnValueChanged_Data(PackContentDiplayData oldValue, PackContentDiplayData newValue)
    {
        if (newValue != null)
        {
            foreach (var instance in displayInstances)
            {
                Destroy(instance);
            }

            displayInstances.Clear();

            // The countdown shows only for offers built with an expiry date.
            timerDisplayContainer.SetActive(newValue.showTime);

            // The timer receives the date even when its container is hidden.
            timerDisplay.SetData(newValue.validUnTill);

            packContentsDisplay.SetData(Data.pack);

            // The no-ads banner stays up until the player has made any in-app purchase.
            noAdsContainer.SetActive(!PlayerData.PurchasedAnyIAP);

            packNameText.text = TSLocalization.GetTranslation(newValue.pack.titleKey);
            promotionalText.text = TSLocalization.GetTranslation(newValue.pack.promotionalTextKey);
            {
                var packRewards = DataSheet.Rewards.GetById(newValue.pack.packRewardKey);
                {
                    var packContents = packRewards.rewardData.otherPrizes;
                    {
                        var content = packContents.DatasheetSplit();
                    }
                }
            }
        }

        SetContentVisibility();
    }

    /// <summary>
    /// Turning visible recomputes the offer; turning hidden keeps the current data and only plays
    /// the hide.
    /// </summary>
    private void OnValueChanged_IsVisible(bool oldValue, bool newValue)
    {
        if (newValue)
        {
            if (TryGetDisplayDataForContents(out var displayData))
            {
                SetData(displayData);
            }
            else
            {
                // Null data leaves the content hidden when no offer applies.
                SetData(null);
            }
        }

        SetContentVisibility();
    }

    /// <summary>
    /// Tries offers in a fixed order: the starter pack while its limited offer key is on cooldown,
    /// then limited_offer_pack_1 while on cooldown and not bought, then the unbought fallback pack
    /// with no timer, otherwise false with null.
    /// </summary>
    private bool TryGetDisplayDataForContents(out PackContentDiplayData displayData)
    {
        if (Singleton<GameController>.Instance.StarterPackIsAvailable())
        {
            var packId = PlayerData.Packs.StarterPackIndex();
            var pack = DataSheet.IAPPacks.GetById(packId);

            if (PlayerData.CooldownTimes.IsOnCooldown(pack.limitedOfferKey))
            {
                var secondsLeft = PlayerData.CooldownTimes.GetTimeLeftInSecondsOnCooldown(pack.limitedOfferKey);
                // The expiry is now plus the cooldown time left, so 90 seconds left at 12:00:00
                // gives 12:01:30.
                var validUntilDateTime = DateTime.Now.AddSeconds(secondsLeft);

                displayData = new PackContentDiplayData(pack, validUntilDateTime);
                return true;
            }
        }

        if (PlayerData.CooldownTimes.IsOnCooldown("limited_offer_pack_1"))
        {
            var packID = DataSheet.IAPPacks.GetPackIdByLimitedOfferKey("limited_offer_pack_1");

            // A bought limited offer falls through to the fallback pack.
            if (!PlayerData.Packs.DidBuyPack(packID))
            {
                var pack = DataSheet.IAPPacks.GetById(packID);

                var secondsLeft = PlayerData.CooldownTimes.GetTimeLeftInSecondsOnCooldown("limited_offer_pack_1");
                var validUntilDateTime = DateTime.Now.AddSeconds(secondsLeft);

                displayData = new PackContentDiplayData(pack, validUntilDateTime);
                return true;
            }
        }

        // The fallback is built without a date, so it shows no countdown.
        var fallbackPackPromotionID = DataSheet.Settings.GetFallbackPackPromotion();

        if (!PlayerData.Packs.DidBuyPack(fallbackPackPromotionID))
        {
            var pack = DataSheet.IAPPacks.GetById(fallbackPackPromotionID);

            displayData = new PackContentDiplayData(pack);
            return true;
        }

        displayData = null;
        return false;
    }

    private void SetContentVisibility()
    {
        // Both conditions are needed; visible with null data still hides.
        if (isVisible.value && Data != null)
        {
            contentsParent.Show();
        }
        else
        {
            contentsParent.Hide();
        }
    }

    /// <summary>
    /// Sends the current pack to the pack contents view and pushes that view onto the main menu
    /// navigation; it reads Data.pack, so it needs data set.
    /// </summary>
    public void OnPress_PreviewPackContents()
    {
        ViewControllerReferencer.PackContentsViewController.pack.value = Data.pack;
        ViewControllerReferencer.MainMenuViewController.NavigationController.PushViewController(ViewControllerReferencer.PackContentsViewController);
    }

    /// <summary>
    /// M and N move the pack id up or down, C reapplies the current id, and V clears the data; each
    /// applied pack gets a one-hour countdown. An id with no pack leaves the data unchanged, but
    /// the id still moves.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            cheatPackID++;
            var pack = DataSheet.IAPPacks.GetById(cheatPackID);

            if (pack != null)
            {
                SetData(new PackContentDiplayData(pack, DateTime.Now.AddHours(1)));
            }
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            cheatPackID--;
            var pack = DataSheet.IAPPacks.GetById(cheatPackID);

            if (pack != null)
            {
                SetData(new PackContentDiplayData(pack, DateTime.Now.AddHours(1)));
            }
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            var pack = DataSheet.IAPPacks.GetById(cheatPackID);

            if (pack != null)
            {
                SetData(new PackContentDiplayData(pack, DateTime.Now.AddHours(1)));
            }
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            SetData(null);
        }
    }
}
