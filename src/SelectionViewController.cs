/*
 * Runs the selection screen for characters, rides and IAP packs. A tab bar sets SelectionType, and
 * tapped items arrive through DidSelect. Each pick loads a preview skin, saves it as the main skin
 * when the player owns it, and redraws the left stats panel and the right buy/start panel in
 * UpdateUserValues. Buying with gold or diamonds, store IAP, rewarded video, pack offers and
 * try-outs all change the same shared state (currentVisualData, currentPlayerSelectableUnlock and
 * the currentViewing identifiers), then refresh and save player data. Panels slide through effect
 * groups whose visible state lives in isShowingPanelLeft and isShowingPanelRight, so code that
 * plays those effects needs to keep the flags in step. OnEnable and OnDisable add and remove
 * matching event handlers, and Back closes the topmost popup before leaving the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataStructures;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TSIAP;
using TSGUI;

public sealed class SelectionViewController : TSViewController
{
    #region Inspector Variables
    [Header ("External elements")]
    [SerializeField]
    public SelectableTableViewHandler tableView;
    [SerializeField]
    StoreViewController storeViewController;
    [SerializeField]
    TabBarMenuHandler tabBarMenuHandler;
    [SerializeField]
    IAPPackView iapPackView;
    [SerializeField]
    SelectionBoostView selectionBoostView;
    [SerializeField]
    IAPInstantBuyCurrencyPopupView instantBuyCurrencyPopupView;
    /// <summary>
    /// Update copies this popup's IsShowing state into ignoreButtonsTryOut every frame, and Back
    /// relies on that flag.
    /// </summary>
    [SerializeField]
    public TryOutOfferPopup tryOutOfferPopup;
    [SerializeField]
    PackPreviewViewController packPreviewView;
    [SerializeField]
    IAPStoreView storeIAPPopupView;
    [SerializeField]
    PlayerStatsViewController playerStatsViewController;
    [SerializeField]
    TapjoyOfferwallHandler tapjoyOfferwallHandler;

    [Header ("Left Panel")]
    [SerializeField]
    private Text textSelectedName;
    [SerializeField]
    private RecommendedStatBlocksController recommendedStatBlocksController;

    [Header("Right Panel")]
    [SerializeField]
    GameObject objectStartView;
    [SerializeField]
    GameObject objectButtonsView;
    [SerializeField]
    GameObject objectWatchAdsForRideUnlockView;
    [SerializeField]
    Text textSelectedLevelName;
    [SerializeField]
    SelectionRecommendedDisplay selectionCharacterDisplay;
    [SerializeField]
    SelectionRecommendedDisplay selectionRideDisplay;
    [SerializeField]
    SelectionStartController selectionStartController;
    [Space]
    [SerializeField]
    ButtonContainer buttonContainerGoldDiamondBuySkin;
    [SerializeField]
    ButtonContainer buttonContainerOnlyDiamondBuySkin;
    [SerializeField]
    Text diamondButtonUnlockText;
    [SerializeField]
    Text diamondButtonUnlockLevelText;
    [SerializeField]
    Text textIAPBuySkin;
    [SerializeField]
    Text textWatchVideoForReward;
    [SerializeField]
    GameObject objectTryOutVideoSkin;
    [SerializeField]
    GameObject buttonContainerVIP;
    [SerializeField]
    GameObject buttonContainerIAPBuySkin;
    [SerializeField]
    GameObject objectWatchVideoForReward;
    [SerializeField]
    GameObject objectOfferWallForReward;

    [Space]
    [SerializeField]
    GameObject buttonContainerPackContent;
    [SerializeField]
    Text textPackTitle;
    [SerializeField]
    Text textPackPromotionalText;
    [SerializeField]
    Image imageLinkedPack;
    [SerializeField]
    Text textAmountBannerValue;
    [SerializeField]
    Text dailyChallengeAnteText;

    [Header ("Watch Ad on Panel Free")]
    [SerializeField]
    private Image rideImageWatchAd;
    [SerializeField]
    private Image progressBarImageWatchAd;
    [SerializeField]
    private Text amountTextWatchAd;

    [SerializeField]
    private TryOutRecommandedRideOrCharacterPopup tryOutRecommandedRideOrCharacterPopup;

    [HeaderAttribute("Panel Effects")]
    [SerializeField]
    List<TSEffectsGroup> panelLeftInEffectGroups = new List<TSEffectsGroup>();
    [SerializeField]
    List<TSEffectsGroup> panelLeftOutEffectGroups = new List<TSEffectsGroup>();
    [SerializeField]
    List<TSEffectsGroup> panelRightInEffectGroups = new List<TSEffectsGroup>();
    [SerializeField]
    List<TSEffectsGroup> panelRightOutEffectGroups = new List<TSEffectsGroup>();

    [HeaderAttribute("Misc")]
    [SerializeField]
    List<GameObject> controllerTableIcons = new List<GameObject>();
    #endregion // Inspector Variables

    #region Private Variables
    /// <summary>
    /// True from ViewWillAppear until ViewWillDisappear. It stops a second appear from resetting
    /// the in tweens again and a second disappear from replaying the out effects.
    /// </summary>
    bool isShowing = false;
    /// <summary>
    /// Set by the tab handler just before SwitchSelectionView, which clears it. OnDisable reads it
    /// to decide whether the tab bar stays active.
    /// </summary>
    bool isTransitioningToOtherTab = false;
    /// <summary>
    /// True after a panel's in effects played and false after its out effects. The coroutines,
    /// UpdateUserValues and ShowPackView read these flags before choosing which effects to play.
    /// </summary>
    bool isShowingPanelLeft = false;
    bool isShowingPanelRight = false;
    /// <summary>
    /// Desired state of the left panel. It is false only for the IAPPack type and is recomputed in
    /// SetSelection and UpdateUserValues.
    /// </summary>
    bool shouldShowPanelLeft = false;
    bool shouldShowTryOutButton = false;
    /// <summary>
    /// Raised just before the pack preview is pushed, so the OnDisable that follows keeps the
    /// previewed skin instead of reverting it. OnDisable clears it after one use.
    /// </summary>
    bool shouldIgnoreResettingOfSkinOnDisable = false;
    /// <summary>
    /// Computed in OnEnable: the watch-ad button is allowed only when the offerwall is not being
    /// shown and the remote setting enables it.
    /// </summary>
    bool shouldShowWatchAdButton = false;
    /// <summary>
    /// Raw availability from the rewarded-ad callbacks, stored before the ShouldShowRewardAds gate
    /// in UpdateAdAvailability applies. The try-out button and the stats view read it.
    /// </summary>
    bool cachedAdAvailable = false;

    /// <summary>
    /// Identifier most recently passed to UpdatePreviewSkin, whether a character or a ride.
    /// SaveSkinSelection and the purchase and try-out handlers act on it. The two fields below hold
    /// the latest character preview and the latest ride preview separately.
    /// </summary>
    string currentViewingSkinIdentifier;
    string currentViewingCharacterSkinIdentifier;
    string currentViewingRideSkinIdentifier;
    /// <summary>
    /// Returned by GetCurrentSelectedSkinIdentifier when SelectionType is neither Character nor
    /// Ride.
    /// </summary>
    public string currentViewingPackIdentifier;
    /// <summary>
    /// Name of the last locked item that was logged. It is reset on each ViewWillAppear, so the
    /// first tap after reopening the screen is logged again.
    /// </summary>
    string lastSelectedLockedName;

    /// <summary>
    /// The item the panels currently describe. It becomes null in ViewWillDisappear, which makes
    /// UpdateUserValues return early until DidSelect assigns it again.
    /// </summary>
    DataSelectable currentVisualData;
    /// <summary>
    /// The player's unlock record for currentVisualData, or null while that item is locked.
    /// PlayerOwnsSelectable depends on it.
    /// </summary>
    PlayerSelectableUnlock currentPlayerSelectableUnlock;
    /// <summary>
    /// Created only once, so OnDisable can compare PlayerStatsViewController.CurrentBackAction with
    /// the same delegate instance and clear it only when it is still this screen's handler.
    /// </summary>
    System.Action externalBackButtonAction;
    /// <summary>
    /// Handle of the running PlayPanelsOutAndInCoroutine. PlayPanelEffects stops it before starting
    /// a new one, so two runs never change the panel flags at the same time.
    /// </summary>
    Coroutine playPanelsOutAndInRoutine;

    MainMenuBackgroundCamera mainmenuBackgroundCameraCache;

    [SerializeField]
    GameObject objectPurchasingOverlay;

    /// <summary>
    /// Mirrors tryOutOfferPopup.IsShowing with a lag of up to one frame, because Update syncs it.
    /// While it is true, Back does not leave the screen.
    /// </summary>
    bool ignoreButtonsTryOut = false;
    #endregion Private Variables

    private PlayerData PlayerData
    {
        get { return GameController.PlayerData; }
    }

    private ParsedDataSheet DataSheet
    {
        get { return GameController.DataSheet; }
    }

    DailyChallengeController DailyChallengeController
    {
        get { return Singleton<DailyChallengeController>.Instance; }
    }

    /// <summary>
    /// Looks up the background camera component lazily and caches it after the first successful
    /// lookup.
    /// </summary>
    private MainMenuBackgroundCamera MainMenuBackgroundCamera
    {
        get
        {
            if (mainmenuBackgroundCameraCache != null)
            {
                return mainmenuBackgroundCameraCache;
            }

            // A missing container returns null without caching anything, so the lookup is tried
            // again on the next access.
            GameObject mainMenuBackgroundCameraContainer = SceneContainerObject.GetReference("CharacterRideInMenu");
            if (mainMenuBackgroundCameraContainer == null)
            {
                return null;
            }

            mainmenuBackgroundCameraCache = mainMenuBackgroundCameraContainer.GetComponent<MainMenuBackgroundCamera>();
            return mainmenuBackgroundCameraCache;
        }
    }

    /// <summary>
    /// Changed only through SetSelection and OnTryoutPurchaseSuccess. Getters such as
    /// GetDataSelectable choose their data source from it.
    /// </summary>
    public SelectionType SelectionType
    {
        get;
        private set;
    }

    public LevelSelectionType SelectedLevelType
    {
        get;
        private set;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this reads !((owns &amp;&amp; level None) ||
    /// IAPPack). Example: an owned ride with a Normal level keeps the panel; an owned ride with
    /// level None, or any pack, hides it.
    /// </summary>
    bool ShouldShowPanelRight
    {
        get
        {
            return !(PlayerOwnsSelectable && SelectedLevelType == LevelSelectionType.None || SelectionType == SelectionType.IAPPack);
        }
    }

    /// <summary>
    /// Counts an item as owned when an unlock record exists or when it is the skin currently being
    /// tried out. A try-out therefore gets the owned layout with the start button.
    /// </summary>
    bool PlayerOwnsSelectable
    {
        get
        {
            return currentPlayerSelectableUnlock != null || PlayerData.TryOuts.CurrentTryingOutIdentifier == currentViewingSkinIdentifier;
        }
    }

    #region Monobehaviour & GUI Stack Methods

    /// <summary>
    /// Hands this controller to the start controller before any Update or enable logic uses it.
    /// </summary>
    void Awake()
    {
        if (selectionStartController != null)
        {
            selectionStartController.Init(this);
        }
    }

    /// <summary>
    /// Tweens are reset only on the first appear after a disappear, so panels that are already
    /// visible do not snap back when the view appears again.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        lastSelectedLockedName = string.Empty;

        if (!isShowing)
        {
            isShowingPanelLeft = false;
            isShowingPanelRight = false;

            for (int i = 0; i < panelLeftInEffectGroups.Count; i++)
            {
                panelLeftInEffectGroups[i].ResetTweensManual();
            }

            for (int i = 0; i < panelRightInEffectGroups.Count; i++)
            {
                panelRightInEffectGroups[i].ResetTweensManual();
            }

            isShowing = true;
        }

        // Refreshes the watch-video reward amount and hides the table icons every time the view
        // appears, not only the first time.
        UpdateInitialValues();

        playerStatsViewController.ShowPlayerStats();
        // The back button is shown only if it is not already visible, so repeated appears do not
        // show it again.
        if (!playerStatsViewController.IsShowingBackButton())
        {
            playerStatsViewController.ShowBackButton();
        }

        base.ViewWillAppear(animated);
    }

    /// <summary>
    /// Plays out effects only for panels that are currently shown, then plays the table's out
    /// effect, all guarded by isShowing so that a second disappear does nothing extra.
    /// </summary>
    public override void ViewWillDisappear(bool animated)
    {
        if (isShowing)
        {
            isShowing = false;
            if (isShowingPanelLeft) 
            {
                for (int i = 0; i < panelLeftOutEffectGroups.Count; i++)
                {
                    panelLeftOutEffectGroups[i].Play(true);
                }
            }

            if (isShowingPanelRight)
            {
                for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
                {
                    panelRightOutEffectGroups[i].Play(true);
                }
            }

            tableView.PlayOutEffect();
        }

        // With no visual data, UpdateUserValues returns early until DidSelect picks an item again.
        currentVisualData = null;
        base.ViewWillDisappear(animated);
    }

    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(animated);

        // After the view is gone, the loader cache is cleared and Unity unloads assets that are no
        // longer referenced, which frees the preview skins loaded here.
        Singleton<ResourceLoader>.Instance.ClearCache();
        Resources.UnloadUnusedAssets();
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        if (SelectionType == SelectionType.Ride)
        {
            UREvents.SetCurrentScreen("Ride Selection");
        }
        else if (SelectionType == SelectionType.Character)
        {
            UREvents.SetCurrentScreen("Character Selection");
        }
        else if (SelectionType == SelectionType.IAPPack)
        {
            UREvents.SetCurrentScreen("Pack Selection");
        }
        else
        {
            UREvents.SetCurrentScreen("Selection");
        }

        // Diamonds earned on the offerwall and cached while the player was elsewhere are credited
        // when this screen appears.
        if (PlayerData.cachedAmountTapjoyDiamondsToReward > 0)
        {
            Singleton<TapjoyWrapper>.Instance.AddCachedTapjoyDiamondsToUphillRush();
        }
    }

    #endregion

    /// <summary>
    /// Reads upgrade slot 1 of currentVisualData, which must be non-null. Any type other than
    /// Character, IAPPack included, is looked up as a ride. The Two and Three variants differ only
    /// in the slot number.
    /// </summary>
    public int GetStatOneLevel()
    {
        UpgradeRecord upgradeRecord;
        if (SelectionType == SelectionType.Character)
        {
            upgradeRecord = UpgradeModel.GetUpgradeRecord(currentVisualData.identifier, DataSelectableType.Character, 1);
            return upgradeRecord.upgradeLevel;
        }

        upgradeRecord = UpgradeModel.GetUpgradeRecord(currentVisualData.identifier, DataSelectableType.Ride, 1);
        return upgradeRecord.upgradeLevel;
    }

    public int GetStatTwoLevel()
    {
        UpgradeRecord upgradeRecord;
        if (SelectionType == SelectionType.Character)
        {
            upgradeRecord = UpgradeModel.GetUpgradeRecord(currentVisualData.identifier, DataSelectableType.Character, 2);
            return upgradeRecord.upgradeLevel;
        }

        upgradeRecord = UpgradeModel.GetUpgradeRecord(currentVisualData.identifier, DataSelectableType.Ride, 2);
        return upgradeRecord.upgradeLevel;
    }

    public int GetStatThreeLevel()
    {
        UpgradeRecord upgradeRecord;
        if (SelectionType == SelectionType.Character)
        {
            upgradeRecord = UpgradeModel.GetUpgradeRecord(currentVisualData.identifier, DataSelectableType.Character, 3);
            return upgradeRecord.upgradeLevel;
        }

        upgradeRecord = UpgradeModel.GetUpgradeRecord(currentVisualData.identifier, DataSelectableType.Ride, 3);
        return upgradeRecord.upgradeLevel;
    }

    /// <summary>
    /// The level type is always stored. The preview is reset to the main skins only when the
    /// selection type actually changes, so calling this again with the same type keeps the current
    /// preview.
    /// </summary>
    public void SetSelection(LevelSelectionType selectedLevelType, SelectionType type)
    {
        SelectedLevelType = selectedLevelType;
        if (SelectionType != type)
        {
            ResetPreviewSkinToMainSelectedSkin();
            SelectionType = type;
        }

        shouldShowPanelLeft = type != SelectionType.IAPPack;
    }

    /// <summary>
    /// Re-syncs the tab bar, tutorial state, panels and table for the current SelectionType, and
    /// clears isTransitioningToOtherTab.
    /// </summary>
    public void SwitchSelectionView()
    {
        isTransitioningToOtherTab = false;

        // Make sure select tab matches
        tabBarMenuHandler.Select((int)SelectionType - 1); // -1 to account for None

        // Play effect here so that the transition happens when you press the button instead of when you change the selection
        if (SelectionType == SelectionType.Ride && Tutorial.Step == 8)
        {
            Singleton<Tutorial>.Instance.ShowStep("step_9", 9);
            tableView.SetScrolling(false);
        }

        if(objectTryOutVideoSkin != null)
            objectTryOutVideoSkin.SetActive(false);

        PlayPanelEffects();

        // Reloading the table redraws the cells for the new type. Several purchase callbacks call
        // this method to refresh everything after an unlock.
        tableView.ReloadTable(null);
    }

    /// <summary>
    /// Restarts the panel transition instead of running two at once, so a fast tab switch cancels
    /// the previous sequence part way through.
    /// </summary>
    void PlayPanelEffects()
    {
        if (playPanelsOutAndInRoutine != null)
        {
            StopCoroutine(playPanelsOutAndInRoutine);
        }

        playPanelsOutAndInRoutine = StartCoroutine(PlayPanelsOutAndInCoroutine());
    }

    /// <summary>
    /// Hides panels that should no longer show, waits for the hiding to finish, resets the in
    /// tweens of hidden panels, and then plays them in. Each step is a separate frame so reset and
    /// play never land in the same frame.
    /// </summary>
    IEnumerator PlayPanelsOutAndInCoroutine()
    {
        bool isTransitioningPanels = false;
        if (shouldShowPanelLeft == false && isShowingPanelLeft)
        {
            for (int i = 0; i < panelLeftOutEffectGroups.Count; i++)
            {
                panelLeftOutEffectGroups[i].Play(true);
            }
            isShowingPanelLeft = false;
            isTransitioningPanels = true;
        }

        if (ShouldShowPanelRight == false && isShowingPanelRight)
        {
            for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
            {
                panelRightOutEffectGroups[i].Play(true);
            }
            isShowingPanelRight = false;
            isTransitioningPanels = true;
        }

        if (isTransitioningPanels)
        {
            // Waits half a second in real time, unaffected by time scale, but only when an out
            // effect actually started, so a plain switch skips the delay.
            yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
        }

        // Wait one frame to reset tweens, so that in/out effects don't happen in the same frame
        yield return null;

        if (isShowingPanelLeft == false)
        {
            for (int i = 0; i < panelLeftInEffectGroups.Count; i++)
            {
                panelLeftInEffectGroups[i].ResetTweensManual();
            }
        }

        if (isShowingPanelRight == false)
        {
            for (int i = 0; i < panelRightInEffectGroups.Count; i++)
            {
                panelRightInEffectGroups[i].ResetTweensManual();
            }
        }

        // Wait one frame to start effects, so they play after the resetting
        yield return null;

        // Only panels that are wanted and not yet visible play in. Example: switching from
        // Character to Ride keeps the left panel already shown and does not replay it.
        if (shouldShowPanelLeft && isShowingPanelLeft == false)
        {
            for (int i = 0; i < panelLeftInEffectGroups.Count; i++)
            {
                panelLeftInEffectGroups[i].Play(true);
            }
            isShowingPanelLeft = true;
        }

        if (ShouldShowPanelRight && isShowingPanelRight == false)
        {
            for (int i = 0; i < panelRightInEffectGroups.Count; i++)
            {
                panelRightInEffectGroups[i].Play(true);
            }
            isShowingPanelRight = true;
        }
    }

    #region Bookkeeping Methods
    /// <summary>
    /// Every subscription made here has a matching removal in OnDisable, so re-enabling the view
    /// does not stack handlers.
    /// </summary>
    void OnEnable()
    {
        if (externalBackButtonAction == null)
        {
            externalBackButtonAction = OnExternalBackButtonClick;
        }

        tabBarMenuHandler.gameObject.SetActive(true);
        tabBarMenuHandler.onTabBarSelectionChanged += TabBarMenuHandler_onTabBarSelectionChanged;
        Parallax.Active = true;
        PlayerStatsViewController.CurrentBackAction = externalBackButtonAction;

        Singleton<GameController>.Instance.onSkinShouldReload += OnSkinShouldReload;

        // Switching the view here means each enable redraws the tab bar and panels for the current
        // SelectionType.
        SwitchSelectionView();

        // Reads the offerwall flag once at enable time. UpdateAdAvailability later combines this
        // with live ad availability.
        shouldShowWatchAdButton = !TapjoyWrapper.ShouldShowOfferwall && RemoteSettingsUtil.ShouldEnableWatchAdForDiamonds;
        Debug.Log("TJ - shouldShowOfferwallButton = " + TapjoyWrapper.ShouldShowOfferwall);

        // Register for watching a videos to earn a diamond 
        SpilAds.RegisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);

        Singleton<TapjoyWrapper>.Instance.offerWallAvailable.onValueChangeImmediate += OnOfferWallAvailable;
    }

    /// <summary>
    /// Undoes the OnEnable subscriptions and closes the pack and boost popups. The preview skin
    /// reverts to the main skins unless a pack preview push asked to keep it.
    /// </summary>
    void OnDisable()
    {
        if (isTransitioningToOtherTab == false) // Make sure the tab bar stays if we're switching tabs
        {
            tabBarMenuHandler.gameObject.SetActive(false);
        }

        tabBarMenuHandler.onTabBarSelectionChanged -= TabBarMenuHandler_onTabBarSelectionChanged;
        // Clears the shared back action only if it still belongs to this screen, so a newer
        // screen's back action is left in place.
        if (PlayerStatsViewController.CurrentBackAction == externalBackButtonAction)
        {
            PlayerStatsViewController.CurrentBackAction = null;
        }

        Parallax.Active = false;
        // The null check allows for the GameController singleton already being gone when this
        // object is disabled, for example during teardown.
        if (Singleton<GameController>.Instance != null)
        {
            Singleton<GameController>.Instance.onSkinShouldReload -= OnSkinShouldReload;
        }

        if (iapPackView != null)
        {
            iapPackView.DisableGameObject();
        }

        if (selectionBoostView != null)
        {
            selectionBoostView.DisableGameObject();
        }

        if (shouldIgnoreResettingOfSkinOnDisable)
        {
            shouldIgnoreResettingOfSkinOnDisable = false;
        }
        else
        {
            ResetPreviewSkinToMainSelectedSkin();
        }

        // Unregister for watching a videos to earn a diamond 
        SpilAds.UnregisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);

        Singleton<TapjoyWrapper>.Instance.offerWallAvailable.onValueChangeImmediate -= OnOfferWallAvailable;
    }
    #endregion

    #region Getters/Setters

    /// <summary>
    /// Returns the preview identifier for the active type. IAPPack and None fall back to
    /// currentViewingPackIdentifier.
    /// </summary>
    public string GetCurrentSelectedSkinIdentifier()
    {
        switch (SelectionType)
        {
            case SelectionType.Character:
                return currentViewingCharacterSkinIdentifier;
            case SelectionType.Ride:
                return currentViewingRideSkinIdentifier;
            default:
                return currentViewingPackIdentifier;
        }
    }

    /// <summary>
    /// Returns the player's saved main skin for characters or rides, and null for any other type.
    /// </summary>
    public string GetMainSelectedSkinIdentifier()
    {
        switch (SelectionType)
        {
            case SelectionType.Character:
                return PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier;
            case SelectionType.Ride:
                return PlayerData.RideSkinSelections.mainSelectedSkin.identifier;
            default:
                return null;
        }
    }

    /// <summary>
    /// Looks the identifier up in the character or ride sheet according to SelectionType. For other
    /// types it returns null, so callers such as OnSkinShouldReload skip the cell click.
    /// </summary>
    public DataSelectable GetDataSelectable(string identifier)
    {
        switch (SelectionType)
        {
            case SelectionType.Character:
                return DataSheet.Characters.GetCharacterByIdentifier(identifier);
            case SelectionType.Ride:
                return DataSheet.Rides.GetRideByIdentifier(identifier);
            default:
                return null;
        }
    }

    /// <summary>
    /// Null means the player has not unlocked the item, and DidSelect treats that as locked. Pack
    /// and None types always give null.
    /// </summary>
    public PlayerSelectableUnlock GetUnlockSelectable(string identifier)
    {
        switch (SelectionType)
        {
            case SelectionType.Character:
                return PlayerData.CharacterUnlocks.GetCharacterById(identifier);
            case SelectionType.Ride:
                return PlayerData.RideUnlocks.GetRideById(identifier);
            default:
                return null;
        }
    }

    #endregion

    #region Event Listeners

    /// <summary>
    /// Reselects the current item's cell so the panels refresh, then reloads its preview under the
    /// active type. An empty identifier skips the cell click but still reaches UpdatePreviewSkin.
    /// </summary>
    void OnSkinShouldReload()
    {
        string skinIdentifier = GetCurrentSelectedSkinIdentifier();
        if (!string.IsNullOrEmpty(skinIdentifier))
        {
            DataSelectable dataToSelect = GetDataSelectable(skinIdentifier);

            if (dataToSelect != null)
            {
                tableView.OnCellClicked(dataToSelect);
            }
        }

        UpdatePreviewSkin(skinIdentifier, SelectionType.None);
    }

    /// <summary>
    /// Ignored until the controller sits in a navigation stack. Tapping the tab that is already
    /// active leaves the flag false, so no view switch happens.
    /// </summary>
    void TabBarMenuHandler_onTabBarSelectionChanged(int index)
    {
        if (NavigationController == null)
        {
            return;
        }

        switch(index)
        {
            case 0:
                if(SelectionType != SelectionType.Character)
                {
                    isTransitioningToOtherTab = true;
                    SetSelection(SelectedLevelType, SelectionType.Character);
                }
                break;
            case 1:
                if (SelectionType != SelectionType.Ride)
                {
                    isTransitioningToOtherTab = true;
                    SetSelection(SelectedLevelType, SelectionType.Ride);
                }
                break;
            case 2:
                if (SelectionType != SelectionType.IAPPack)
                {
                    isTransitioningToOtherTab = true;
                    SetSelection(SelectedLevelType, SelectionType.IAPPack);
                }

                break;
        }

        if (isTransitioningToOtherTab)
        {
            SwitchSelectionView();
        }
    }
    #endregion
    #region Update UI Methods
    /// <summary>
    /// Runs on every appear, before any item is selected, so it only sets values that do not depend
    /// on the current selection.
    /// </summary>
    void UpdateInitialValues()
    {
        for (int i = 0; i < controllerTableIcons.Count; i++)
        {
            controllerTableIcons[i].SetActive(false);
        }

        if (textWatchVideoForReward != null)
        {
            DataRewards rewardData = DataSheet.Rewards.GetById("advertisement_watchvideo_selection");
            if (rewardData != null)
            {
                // Shows the diamond amount of the reward row used for the selection-screen
                // watch-video button. When that row is missing, the label keeps its previous text.
                textWatchVideoForReward.text = rewardData.rewardData.diamondAmount.ToString();
            }
        }
    }

    #region Update User Valus

    /// <summary>
    /// Redraws both panels for currentVisualData. It returns early without a selection type, visual
    /// data or navigation controller. forced is passed on to the recommended displays and the start
    /// controller.
    /// </summary>
    void UpdateUserValues(bool forced = false)
    {
        if (gameObject == null)
        {
            return;
        }

        if (SelectionType == SelectionType.None)
        {
            return;
        }

        if (currentVisualData == null)
        {
            return;
        }

        if (NavigationController == null)
        {
            return;
        }


        SetSelectedName();

        UpdateStatsView();

        // Recomputed because SelectionType may have changed since SetSelection ran, for example
        // through OnTryoutPurchaseSuccess.
        shouldShowPanelLeft = SelectionType != SelectionType.IAPPack;

        // Owned items get the start view and hide every buy button. Locked items get the buy view
        // with the purchase options that apply to them.
        if (PlayerOwnsSelectable)
        {
            // An owned item with no level chosen no longer needs the right panel. Its in tweens
            // are reset and its out effects played so it slides away at once, without going
            // through the coroutine.
            if (ShouldShowPanelRight == false && isShowingPanelRight)
            {
                for (int i = 0; i < panelRightInEffectGroups.Count; i++)
                {
                    panelRightInEffectGroups[i].ResetTweensManual();
                }

                for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
                {
                    panelRightOutEffectGroups[i].Play(true);
                }
                isShowingPanelRight = false;
            }

            // The right-panel content is set only when the panel stays or is still visible, so a
            // panel sliding out keeps its old buttons during the animation.
            if (ShouldShowPanelRight || isShowingPanelRight)
            {
                if (objectStartView != null)
                {
                    objectStartView.SetActive(true);
                }

                if (objectButtonsView != null)
                {
                    objectButtonsView.SetActive(false);
                }

                if (objectWatchAdsForRideUnlockView != null)
                {
                    objectWatchAdsForRideUnlockView.SetActive(false);
                }

                if (buttonContainerGoldDiamondBuySkin != null)
                {
                    buttonContainerGoldDiamondBuySkin.objectContainer.SetActive(false);
                }
                if (buttonContainerOnlyDiamondBuySkin != null)
                {
                    buttonContainerOnlyDiamondBuySkin.objectContainer.SetActive(false);
                }
                if (objectTryOutVideoSkin != null)
                {
                    objectTryOutVideoSkin.SetActive(false);
                }
                if (buttonContainerIAPBuySkin != null)
                {
                    buttonContainerIAPBuySkin.SetActive(false);
                }
                if (textIAPBuySkin != null)
                {
                    textIAPBuySkin.text = string.Empty;
                }
                if (buttonContainerPackContent != null)
                {
                    buttonContainerPackContent.SetActive(false);
                }
            }
        }
        else
        {
            // A locked item always needs the buy panel, so the panel is slid in immediately here
            // if it is hidden.
            if (isShowingPanelRight == false)
            {
                for (int i = 0; i < panelRightInEffectGroups.Count; i++)
                {
                    panelRightInEffectGroups[i].Play(true);
                }
                isShowingPanelRight = true;
            }

            if (isShowingPanelRight)
            {
                if (objectStartView != null)
                {
                    objectStartView.SetActive(false);
                }

                if (objectButtonsView != null)
                {
                    objectButtonsView.SetActive(true);
                }

                if (objectWatchAdsForRideUnlockView != null)
                {
                    objectWatchAdsForRideUnlockView.SetActive(false);
                }

                if (objectTryOutVideoSkin != null)
                {
                    // The try-out video button needs a cached available ad and a ride pack that
                    // can still be tried out.
                    objectTryOutVideoSkin.SetActive(cachedAdAvailable && ShouldShowPackTryoutButton());
                }

                // Gold opens once the player reaches goldUnlockLevel, and -1 disables it entirely.
                // Example: unlock level 5 at player level 7 shows the gold-and-diamond buttons; at
                // player level 3 only the diamond button shows.
                bool isGoldOptionUnlocked = currentVisualData.goldUnlockLevel <= PlayerData.Experience.PlayerLevel && currentVisualData.goldUnlockLevel != -1;
                bool hasIAP = !string.IsNullOrEmpty(currentVisualData.iap);
                // An item with a direct IAP never uses its pack link, even when cellPackIndex is
                // set.
                bool hasPackId = currentVisualData.cellPackIndex != -1 && hasIAP == false;

                DataIAPPack dataIAPPack = DataSheet.IAPPacks.GetById(currentVisualData.cellPackIndex);

                // For packs with sex-specific rewards, the pack link counts only when this item's
                // identifier is among the pack's reward key entries.
                if (dataIAPPack != null && dataIAPPack.sexSpecificReward)
                {
                    string rewardKey = dataIAPPack.packRewardKey;
                    hasPackId = DataSheet.Rewards.RewardIsInRewardKey(rewardKey, currentVisualData.identifier) && hasIAP == false;
                }

                if (buttonContainerGoldDiamondBuySkin != null)
                {
                    // With no IAP and no pack link, exactly one of the two cost containers is
                    // active, decided by isGoldOptionUnlocked. With an IAP or a pack link, both
                    // stay hidden.
                    buttonContainerGoldDiamondBuySkin.objectContainer.SetActive(hasIAP == false && isGoldOptionUnlocked != false && hasPackId == false);
                }
                if (buttonContainerOnlyDiamondBuySkin != null)
                {
                    buttonContainerOnlyDiamondBuySkin.objectContainer.SetActive(hasIAP == false && isGoldOptionUnlocked == false && hasPackId == false);
                }

                // Both containers get both costs, and each container's own labels decide which of
                // the two it displays.
                int diamondCost = currentVisualData.diamondCost;
                int goldCost = currentVisualData.goldCost;

                if (buttonContainerGoldDiamondBuySkin != null) 
                { 
                    buttonContainerGoldDiamondBuySkin.UpdateCosts(diamondCost, goldCost); 
                }
                if (buttonContainerOnlyDiamondBuySkin != null)
                {
                    buttonContainerOnlyDiamondBuySkin.UpdateCosts(diamondCost, goldCost);
                }

                bool shouldShowVIP = PlayerData.ShouldShowVIP;

                // VIP is forced off for the Android operating type and the USA game type, whatever
                // the player data says.
                if(Constants.OPERATING_TYPE == OperatingType.Android || Constants.GAME_TYPE == GameType.USA)
                {
                    shouldShowVIP = false;
                }

                if (buttonContainerVIP != null)
                {
                    buttonContainerVIP.SetActive(shouldShowVIP);
                }

                // The IAP container follows hasIAP. The label is cleared first and filled below
                // only when an IAP product applies.
                if (buttonContainerIAPBuySkin != null)
                {
                    buttonContainerIAPBuySkin.SetActive(hasIAP);
                }
                if (textIAPBuySkin != null)
                {
                    textIAPBuySkin.text = string.Empty;
                }
                if (buttonContainerPackContent != null)
                {
                    buttonContainerPackContent.SetActive(hasPackId);
                }

                if (hasIAP)
                {
                    Product iapProduct = UnityIAP.GetProductByIAPId(currentVisualData.iap);
                    if (textIAPBuySkin != null)
                    {
                        if (iapProduct != null)
                        {
                            // Uses the store's localized price when Unity IAP knows the product,
                            // otherwise the generic buy text.
                            textIAPBuySkin.text = iapProduct.metadata.localizedPriceString;
                        }
                        else
                        {
                            textIAPBuySkin.text = TSLocalization.GetTranslation ("common_buy_btn");
                        }
                    }
                }
                else if (hasPackId)
                {
                    // The pack is fetched again by the same cellPackIndex as dataIAPPack above, so
                    // both refer to the same sheet entry.
                    DataIAPPack dataPack = DataSheet.IAPPacks.GetById (currentVisualData.cellPackIndex);
                    if (textPackTitle != null)
                    {
                        textPackTitle.text = TSLocalization.GetTranslation(dataPack.titleKey);
                    }

                    if (textPackPromotionalText != null)
                    {
                        bool hasPromoText = string.IsNullOrEmpty (dataPack.promotionalTextKey) == false;
                        // The promotional label is hidden when the pack has no promotional text
                        // key, so no empty text shows.
                        textPackPromotionalText.gameObject.SetActive (hasPromoText);
                        if (hasPromoText)
                        {
                            textPackPromotionalText.text = TSLocalization.GetTranslation(dataPack.promotionalTextKey);
                        }
                    }

                    if (imageLinkedPack != null)
                    {
                        imageLinkedPack.sprite = PackIcons.GetInstance().GetSpriteBannerByPackId(dataPack);
                        imageLinkedPack = PackIcons.GetInstance().UpdateMaterialOfImageWithPack (imageLinkedPack, dataPack);
                    }

                    if (textAmountBannerValue != null)
                    {
                        // The banner shows the pack's content count followed by a multiplication
                        // sign, for example 3 items gives "3×".
                        textAmountBannerValue.text = DataSheet.IAPPacks.GetPackContentCount (dataIAPPack.id) + "×";
                    }
                }

                // The unlock-level hint shows only for non-pack offers, and its label is hidden
                // when the gold option is disabled with -1.
                if (hasPackId == false && diamondButtonUnlockText != null)
                {
                    string message = TSLocalization.GetTranslation("menu_charselect_diamondbtn_description_txt");
                    diamondButtonUnlockText.text = string.Format(message, currentVisualData.goldUnlockLevel.ToString());
                    diamondButtonUnlockText.gameObject.SetActive(currentVisualData.goldUnlockLevel != -1);

                    if(diamondButtonUnlockLevelText != null)
                    {
                        diamondButtonUnlockLevelText.text = currentVisualData.goldUnlockLevel.ToString();
                    }
                }
            }
        }

        if(textSelectedLevelName != null)
        {
            switch(SelectedLevelType)
            {
                case LevelSelectionType.None: 
                    textSelectedLevelName.text = string.Empty; 
                    break;
                case LevelSelectionType.Normal:
                    // Normal levels show their sheet name in upper case. All level-creator modes
                    // share one translated label.
                    textSelectedLevelName.text = DataSheet.Levels.GetLevelName(PlayerData.selectedLevelIndex).ToUpper();
                    break;
                case LevelSelectionType.DailyChallenge: 
                    textSelectedLevelName.text = TSLocalization.GetTranslation("daily_challenge_title");
                    break;
                case LevelSelectionType.Endless:
                    textSelectedLevelName.text = TSLocalization.GetTranslation("menu_multiplayermode_btn"); 
                    break;
                case LevelSelectionType.UserCreated:
                    textSelectedLevelName.text = TSLocalization.GetTranslation("levelselect_levelcreator_btn"); 
                    break;
                case LevelSelectionType.UserCreatedNoAd:
                    textSelectedLevelName.text = TSLocalization.GetTranslation("levelselect_levelcreator_btn"); 
                    break;
                case LevelSelectionType.LevelEditorCreate:
                    textSelectedLevelName.text = TSLocalization.GetTranslation("levelselect_levelcreator_btn"); 
                    break;
                case LevelSelectionType.LevelEditorEdit:
                    textSelectedLevelName.text = TSLocalization.GetTranslation("levelselect_levelcreator_btn"); 
                    break;
                default:
                    textSelectedLevelName.text = string.Empty;
                    break;
            }
        }

        // The recommended character, ride and start displays are refreshed only while the right
        // panel is on screen. They show the main selected skins, not the item being previewed.
        if (isShowingPanelRight)
        {
            string rideIdentifier = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;
            DataRide rideData = DataSheet.Rides.GetRideByIdentifier(rideIdentifier);

            if (selectionCharacterDisplay != null)
            {
                selectionCharacterDisplay.UpdateDisplay (
                    SelectionType.Character, 
                    SelectedLevelType,
                    PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier,
                    forced);
            }

            if (selectionRideDisplay != null && rideData != null)
            {
                // A ride with a character icon override is not shown in the ride slot, and the
                // slot itself is deactivated.
                bool shouldDisplayRide = string.IsNullOrEmpty(rideData.characterIconOverride);
                if (shouldDisplayRide)
                {
                    selectionRideDisplay.UpdateDisplay(
                        SelectionType.Ride,
                        SelectedLevelType,
                        PlayerData.RideSkinSelections.mainSelectedSkin.identifier, 
                        forced, 
                        false);
                }

                selectionRideDisplay.gameObject.SetActive(shouldDisplayRide);
            }

            if (selectionStartController != null)
            {
                selectionStartController.UpdateDisplay(SelectedLevelType, forced);
            }
        }

        // May open a purchase offer for the last tried-out skin, but only while this controller is
        // at the top of the navigation stack.
        CheckTryOutBuy();
    }

    private void UpdateStatsView()
    {
        if (recommendedStatBlocksController == null)
        {
            return;
        }
            
        // The stat icon is shown only for Normal levels. cachedAdAvailable is passed through so
        // the stat blocks know whether a rewarded ad is ready.
        bool shouldShowIcon = SelectedLevelType == LevelSelectionType.Normal;
        recommendedStatBlocksController.UpdateValues(currentVisualData, shouldShowIcon, cachedAdAvailable);
    }

    void SetSelectedName()
    {
        if (textSelectedName == null)
        {
            return;
        }

        string translationKey = null;
        if (currentVisualData != null)
        {
            translationKey = currentVisualData.GetTranslationKey();
        }

        // With no visual data the key stays null and is passed to the translation lookup as it is.
        textSelectedName.text = TSLocalization.GetTranslation(translationKey);
    }

    #endregion
#endregion

    #region Response Methods

    /// <summary>
    /// Logs a locked item to both analytics sinks, at most once for consecutive taps on the same
    /// name.
    /// </summary>
    void LogEventSelectedCharacterOrRide(string nameOfCharacterOrRide, bool isCharacter)
    {
        // Skip logging if we just selected and logged the same item
        if (lastSelectedLockedName == nameOfCharacterOrRide)
        {
            return;
        }

        FabricEvents.LogPlayerHasSelectedLockedCharacterOrRide(nameOfCharacterOrRide);

        if (isCharacter)
        {
            UREvents.TrackSelectedLockedCharacter(nameOfCharacterOrRide);
        } 
        else
        {
            UREvents.TrackSelectedLockedRide(nameOfCharacterOrRide);    
        }

        lastSelectedLockedName = nameOfCharacterOrRide;
    }

    /// <summary>
    /// Keeps character and ride compatible. A character bound to a ride pulls that ride into the
    /// preview, and a character that is not bound replaces a currently viewed ride that is bound to
    /// some character with the first ride in the sheet. The ride branch mirrors this for
    /// characters.
    /// </summary>
    void HandleFixedRidesOrCharactersForSelectable(DataSelectable selectable, bool isLocked)
    {
        bool characterIsFixedToARide = false;
        bool rideIsFixedToACharacter = false;

        bool selectedIsCharacter = selectable is DataCharacter;
        bool selectedIsRide = selectable is DataRide;

        bool ridesAreFixedToCharacters = false;
        bool charactersAreFixedToRides = false;

        if (selectedIsCharacter)
        {
            DataCharacter characterData = DataSheet.Characters.GetCharacterByIdentifier(selectable.identifier);
            if(characterData != null)
            {
                string characterFixedRideIdentifier = characterData.fixedRide;
                characterIsFixedToARide = !string.IsNullOrEmpty(characterFixedRideIdentifier);

                DataRide selectedRideData = DataSheet.Rides.GetRideByIdentifier(currentViewingRideSkinIdentifier);
                if(selectedRideData != null)
                {
                    charactersAreFixedToRides = !string.IsNullOrEmpty(selectedRideData.fixedCharacter);
                }

                // The partner ride is always previewed, but it becomes the saved selection only
                // when the clicked character is unlocked.
                if (characterIsFixedToARide)
                {
                    UpdatePreviewSkin(characterFixedRideIdentifier, SelectionType.Ride);

                    if (!isLocked)
                    {
                        PlayerData.RideSkinSelections.SelectSkin(characterFixedRideIdentifier);
                    }
                }
                else if (charactersAreFixedToRides)
                {
                    // This fallback selects the first ride whether or not the clicked character is
                    // locked.
                    string defaultRideIdentifier = DataSheet.Rides.First.identifier;
                    UpdatePreviewSkin(defaultRideIdentifier, SelectionType.Ride);
                    PlayerData.RideSkinSelections.SelectSkin(defaultRideIdentifier);
                }
            }
        }
        else if (selectedIsRide)
        {
            DataRide rideData = DataSheet.Rides.GetRideByIdentifier(selectable.identifier);
            if(rideData != null)
            {
                string rideFixedCharacterIdentifier = rideData.fixedCharacter;
                rideIsFixedToACharacter = !string.IsNullOrEmpty(rideFixedCharacterIdentifier);

                DataCharacter selectedCharacterData = DataSheet.Characters.GetCharacterByIdentifier(currentViewingCharacterSkinIdentifier);
                if (selectedCharacterData != null)
                {
                    ridesAreFixedToCharacters = !string.IsNullOrEmpty(selectedCharacterData.fixedRide);
                }

                // Same rule as the character branch: preview the bound character, and save it only
                // when the ride is unlocked.
                if (rideIsFixedToACharacter)
                {
                    UpdatePreviewSkin(rideFixedCharacterIdentifier, SelectionType.Character);

                    if (!isLocked)
                    {
                        PlayerData.CharacterSkinSelections.SelectSkin(rideFixedCharacterIdentifier);
                    }
                }
                else if (ridesAreFixedToCharacters)
                {
                    // This fallback selects the first character in the sheet whether or not the
                    // clicked ride is locked.
                    string defaultCharacterIdentifier = DataSheet.Characters.First.identifier;
                    UpdatePreviewSkin(defaultCharacterIdentifier, SelectionType.Character);
                    PlayerData.CharacterSkinSelections.SelectSkin(defaultCharacterIdentifier);
                }
            }
        }
    }

    /// <summary>
    /// Entry point for a tapped item. Locked packs open a pack view and VIP cells open the
    /// subscription popup, both returning early. Other items become current, load their preview
    /// together with any bound partner, are saved if unlocked, and refresh the panels.
    /// </summary>
    public void DidSelect(DataSelectable selectable, bool hasClickedCell = false)
    {
        if (selectable == null)
        {
            return;
        }

        bool isCharacter = selectable is DataCharacter;
        bool isRide = selectable is DataRide;
        bool isPack = selectable is DataSelectablePack;
        bool isVIP = selectable is DataSelectableVIP;

        bool hasPackIndex = selectable.cellPackIndex != -1;
        PlayerSelectableUnlock playerUnlockable = GetUnlockSelectable(selectable.identifier);
        bool isLocked = playerUnlockable == null;
        // Example: a locked ride with cellPackIndex 4 gives showPack true, but only pack cells use
        // it below. A locked ride with a pack index still reaches the normal preview path.
        bool showPack = (hasPackIndex || isPack) && isLocked;

        // Packs are never logged as locked characters or rides.
        if (isLocked && !isPack)
        {
            LogEventSelectedCharacterOrRide(selectable.name, isCharacter);
        }

        if (isPack)
        {
            if (showPack)
            {
                // The starter pack pushes its own contents screen instead of the generic pack
                // view.
                if (selectable.cellPackIndex == PlayerData.Packs.StarterPackIndex())
                {
                    NavigationController.PushViewController(ViewControllerReferencer.PackContentsViewController, true);
                }
                else
                {
                    ShowPackView(selectable.cellPackIndex, selectable.identifier);
                }
                return;
            }
        }

        // VIP cells never become the current item, even when the popup is not shown.
        if (isVIP)
        {
            bool shouldShowVIPPopup = PlayerData.ShouldShowVIP;
            if (shouldShowVIPPopup)
            {
                PopupUtil.Show("PopupVIPSubscription");
            }

            return;
        }

        // This tutorial step advances only when the player taps this exact ride identifier.
        if (Tutorial.Step == 9 && selectable.identifier == "RI_SwimmingTube_Skin02")
        {
            Singleton<Tutorial>.Instance.HideStep("step_9");
            Singleton<Tutorial>.Instance.ShowStep("step_10", 10);
        }

        currentVisualData = selectable;
        currentPlayerSelectableUnlock = playerUnlockable;

        // The partner is handled before the selected item's own preview, so
        // currentViewingSkinIdentifier ends on the tapped item, which SaveSkinSelection compares
        // against.
        HandleFixedRidesOrCharactersForSelectable(selectable, isLocked);

        UpdatePreviewSkin(selectable.identifier, SelectionType.None);

        if (isLocked == false)
        {
            SaveSkinSelection();
        }

        UpdateUserValues();
    }

    /// <summary>
    /// NEON and Christmas shading share the second background. Any other shading type fades back to
    /// the normal one. Nothing happens without the camera.
    /// </summary>
    void UpdateBackgroundBasedOnShadingType(ShadingType shadingType) 
    {
        if(MainMenuBackgroundCamera != null)
        {
            switch (shadingType)
            {
                default:
                    MainMenuBackgroundCamera.FadeToNormalBackground();
                    break;
                case ShadingType.NEON:
                    MainMenuBackgroundCamera.FadeToWorld2Background();
                    break;
                case ShadingType.Christmas:
                    MainMenuBackgroundCamera.FadeToWorld2Background();
                    break;
            }
        }
    }

    /// <summary>
    /// Makes currentViewingSkinIdentifier the main skin for the active type, and writes player data
    /// locally only when the choice actually changed. The selected icon in the table is refreshed
    /// either way.
    /// </summary>
    void SaveSkinSelection(bool updateSelectedIcon = true)
    {
        bool shouldSave = false;

        switch(SelectionType)
        {
            case SelectionType.Character:
                shouldSave = PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier != currentViewingSkinIdentifier;
                if (shouldSave)
                {
                    PlayerData.CharacterSkinSelections.SelectSkin(currentViewingSkinIdentifier);
                }
                break;
            case SelectionType.Ride:
                shouldSave = PlayerData.RideSkinSelections.mainSelectedSkin.identifier != currentViewingSkinIdentifier;
                if (shouldSave)
                {
                    PlayerData.RideSkinSelections.SelectSkin(currentViewingSkinIdentifier);
                }
                break;
        }

        tableView.UpdateSelectedIcon();

        if (shouldSave)
        {
            Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);
        }
    }

    /// <summary>
    /// Returns both previews to the player's saved main character and ride, including any bound
    /// partner. SetSelection and OnDisable call it to drop unsaved previews.
    /// </summary>
    public void ResetPreviewSkinToMainSelectedSkin()
    {
        string mainSelectedCharacter = PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier;
        string mainSelectedRide = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;

        PlayerData.CharacterSkinSelections.SelectSkin(mainSelectedCharacter);
        PlayerData.RideSkinSelections.SelectSkin(mainSelectedRide);

        DataCharacter mainSkinData = DataSheet.Characters.GetCharacterByIdentifier(mainSelectedCharacter);
        DataRide rideSkinData = DataSheet.Rides.GetRideByIdentifier(mainSelectedRide);
        // When a binding exists, the partner is handled first and the main item is previewed after
        // it, so the bound pair loads together.
        if (!string.IsNullOrEmpty(mainSkinData.fixedRide) || !string.IsNullOrEmpty(rideSkinData.fixedCharacter))
        {
            if (!string.IsNullOrEmpty(mainSkinData.fixedRide))
            {
                HandleFixedRidesOrCharactersForSelectable(mainSkinData, false);
                UpdatePreviewSkin(mainSelectedCharacter, SelectionType.Character);
            }
            if (!string.IsNullOrEmpty(rideSkinData.fixedCharacter))
            {
                HandleFixedRidesOrCharactersForSelectable(rideSkinData, false);
                UpdatePreviewSkin(mainSelectedRide, SelectionType.Ride);
            }
        }
        else
        {
            UpdatePreviewSkin(mainSelectedCharacter, SelectionType.Character);
            UpdatePreviewSkin(mainSelectedRide, SelectionType.Ride);
        }
    }

    /// <summary>
    /// Loads a character or ride preview asynchronously. Example: ("X", None) while SelectionType
    /// is Ride loads "Player/Rides/X" and updates the background for that ride's shading. It does
    /// nothing if the resource loader singleton is missing.
    /// </summary>
    void UpdatePreviewSkin(string identifier, SelectionType type = SelectionType.None)
    {
        if (Singleton<ResourceLoader>.Instance == null)
        {
            return;
        }

        // None means the active tab's type, so callers can pass an explicit type to preview the
        // other category.
        SelectionType typeToLoad = type;
        if (typeToLoad == SelectionType.None)
        {
            typeToLoad = SelectionType;
        }

        switch (typeToLoad)
        {
            case SelectionType.Character:
                // The first preview only loads. Later previews pass the path built from the
                // previous identifier under this same folder for unloading before the new one
                // loads.
                if (string.IsNullOrEmpty(currentViewingSkinIdentifier))
                {
                    Singleton<ResourceLoader>.Instance.Load("Player/Characters/" + identifier, OnCharacterLoaded);
                }
                else
                {
                    Singleton<ResourceLoader>.Instance.UnloadAndLoad("Player/Characters/" + currentViewingSkinIdentifier, "Player/Characters/" + identifier, OnCharacterLoaded);
                }

                currentViewingCharacterSkinIdentifier = identifier;
                break;
            case SelectionType.Ride:
                if (string.IsNullOrEmpty(currentViewingSkinIdentifier))
                {
                    // The lambda captures identifier, so the loaded prefab is applied with the
                    // ride identifier that was requested.
                    Singleton<ResourceLoader>.Instance.Load("Player/Rides/" + identifier, (loadedObj) => {
                        OnRideLoaded(loadedObj, identifier);
                    });
                }
                else
                {
                    Singleton<ResourceLoader>.Instance.UnloadAndLoad("Player/Rides/" + currentViewingSkinIdentifier, "Player/Rides/" + identifier, (loadedObj) => {
                        OnRideLoaded(loadedObj, identifier);
                    });
                }

                currentViewingRideSkinIdentifier = identifier;
                // The background changes as soon as the request is made, before the ride prefab
                // finishes loading.
                ShadingType shadingType = DataSheet.Rides.GetOverrideMaterialForIdentfier(identifier);
                UpdateBackgroundBasedOnShadingType(shadingType);
                break;
        }

        // Recorded after the switch, so the next call unloads this one. An unhandled type still
        // overwrites it.
        currentViewingSkinIdentifier = identifier;
    }

    /// <summary>
    /// Applies the loaded asset to the player object, if one exists in the scene, as a
    /// CharacterScriptable. The ride callback below does the same with the ride prefab and its
    /// identifier.
    /// </summary>
    private void OnCharacterLoaded(UnityEngine.Object charData)
    {
        Player player = Player.PlayerReference;
        if (player != null)
        {
            player.InitializeCharacter(charData as CharacterScriptable);
        }
    }

    private void OnRideLoaded(UnityEngine.Object ridePrefab, string rideIdentifier = null)
    {   
        Player player = Player.PlayerReference;
        if (player != null)
        {
            player.Init(ridePrefab as GameObject, rideIdentifier);
        }
    }


	/// <summary>
	/// Offers a recommended ride before the race starts. Accepting starts a try-out; declining or
	/// having no recommendation starts the level with the current ride. It is skipped entirely
	/// while a tutorial runs or the popup is missing.
	/// </summary>
	public void ShowTryOutRecommendedRide(string rideIdentifier, bool showForcedRecommendedRide)
	{
		if (tryOutRecommandedRideOrCharacterPopup == null)
		{
			return;
		}

        if (Tutorial.IsActive)
        {
            return;
        }

		if (!string.IsNullOrEmpty(rideIdentifier))
		{
			tryOutRecommandedRideOrCharacterPopup.ShowRide(rideIdentifier, showForcedRecommendedRide,
				delegate()
				{
					// Accepting a forced recommendation uses up the one forced try-out the player
					// data tracks per day.
					if (showForcedRecommendedRide)
					{
						PlayerData.HasUsedForcedTryoutToday = true;
					}

					OnStartTryoutRecommendedRide(rideIdentifier);
				},
				delegate()
				{
					tryOutRecommandedRideOrCharacterPopup.Hide();
					selectionStartController.OnStartLevelButtonClicked(true);
				});
		}
		else
		{
			// With no recommendation the level starts at once, so this call always leads to a
			// start unless the method returned early above.
			selectionStartController.OnStartLevelButtonClicked(true);
		}
	}

	private void OnStartTryoutRecommendedRide(string rideIdentifier)
	{
		Debug.LogFormat("SeletionViewController::OnStartTryoutRecommendedRide: Starting race with recommendedRide: {0}", rideIdentifier);

		StartTryoutWithRecommendedRide(rideIdentifier);
	}

	/// <summary>
	/// Records the try-out against the player's main ride, selects the recommended ride, logs it,
	/// saves locally and starts the level. When the try-out is refused, the level is not started.
	/// </summary>
	private void StartTryoutWithRecommendedRide(string rideIdentifier)
	{
		string currentlySelectedRideIdentifier = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;

		bool didTryOut = this.PlayerData.TryOuts.TryOutIdentifier(currentlySelectedRideIdentifier, rideIdentifier);
		if (!didTryOut)
		{
			return;
		}

		DataRide tryingOutRideData = DataSheet.Rides.GetRideByIdentifier(rideIdentifier);
		this.PlayerData.RideSkinSelections.SelectSkin(tryingOutRideData.identifier);

		UREvents.TrackTryoutRide(tryingOutRideData.name, "Recommended Popup");

		FabricEvents.LogTryoutRide(tryingOutRideData.name);

		// Save
		Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);

		selectionStartController.OnStartLevelButtonClicked(true);
	}

	/// <summary>
	/// Character counterpart of ShowTryOutRecommendedRide. The caller supplies the current
	/// character identifier, which is then passed on to the try-out record.
	/// </summary>
	public void ShowTryOutRecommendedCharacter(string characterIdentifier, string currentlySelectedCharacterIdentifier, bool showForcedRecommendedCharacter)
	{
		if (tryOutRecommandedRideOrCharacterPopup == null)
		{
			return;
		}

        if (Tutorial.IsActive)
        {
            return;
        }
            
		if (!string.IsNullOrEmpty(characterIdentifier))
		{
			tryOutRecommandedRideOrCharacterPopup.ShowCharacter(characterIdentifier, showForcedRecommendedCharacter,
				delegate()
				{
					if (showForcedRecommendedCharacter)
					{
						PlayerData.HasUsedForcedTryoutToday = true;
					}

					OnStartTryoutRecommendedCharacter(currentlySelectedCharacterIdentifier, characterIdentifier);
				},
				delegate()
				{
					tryOutRecommandedRideOrCharacterPopup.Hide();
					selectionStartController.OnStartLevelButtonClicked(true);
				});
		}
		else
		{
			selectionStartController.OnStartLevelButtonClicked(true);
		}
	}

	/// <summary>
	/// Mirrors StartTryoutWithRecommendedRide for characters: try out, select, log, save and start,
	/// or stop silently if the try-out is refused.
	/// </summary>
	private void OnStartTryoutRecommendedCharacter(string selectedCharacterIdentifier, string recommendedCharacterIdentifier)
	{
		bool didTryOut = this.PlayerData.TryOuts.TryOutIdentifier(selectedCharacterIdentifier, recommendedCharacterIdentifier);
		if (!didTryOut)
		{
			return;
		}

		DataCharacter tryingOutCharacterData = DataSheet.Characters.GetCharacterByIdentifier(recommendedCharacterIdentifier);
		this.PlayerData.CharacterSkinSelections.SelectSkin(tryingOutCharacterData.identifier);

		UREvents.TrackTryoutCharacter(tryingOutCharacterData.name, "Recommended Popup");
		FabricEvents.LogTryoutCharacter(tryingOutCharacterData.name);

		// Save
		Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);

		selectionStartController.OnStartLevelButtonClicked(true);
	}
		
	/// <summary>
	/// Animated packs push the preview screen. The starter pack without an animation pushes its
	/// contents screen, and any other pack does nothing.
	/// </summary>
	void OnClickedPackPreviewButton(int packId, string selectedIdentifier, string location)
	{
		DataIAPPack pack = DataSheet.IAPPacks.GetById(packId);

        if (pack == null)
        {
            Debug.LogError("No pack was found with the pack id " + packId);
            return;
        }

        if (pack.showAnimatedPreview)
		{
            tableView.PlayOutEffect();

            if (packPreviewView != null)
            {
                // Set before the push because pushing disables this view, and OnDisable would
                // otherwise reset the preview skin being shown in the pack preview.
                shouldIgnoreResettingOfSkinOnDisable = true;

                packPreviewView.SetData(pack, location, selectedIdentifier);

                NavigationController.PushViewController(packPreviewView, true);
            }
		}
        else if (pack.id == PlayerData.Packs.StarterPackIndex())
        {
            NavigationController.PushViewController(ViewControllerReferencer.PackContentsViewController, true);
        }
	}

    /// <summary>
    /// Opens the pack popup with either a preview button or a purchase button. Both panels are slid
    /// out first unless the popup is already open. It is skipped during two tutorial steps.
    /// </summary>
    public void ShowPackView(int cellPackIndex, string selectedIdentifier)
    {
        if (Tutorial.Step == 12 || Tutorial.Step == 11)
        {
            return;
        }

        // Out tweens are reset before replaying, so they run from the start even if they ran
        // recently.
        if (iapPackView.IsShowing == false)
        {
            if (isShowingPanelLeft)
            {
                for (int i = 0; i < panelLeftOutEffectGroups.Count; i++)
                {
                    panelLeftOutEffectGroups[i].ResetTweensManual();
                }

                for (int i = 0; i < panelLeftOutEffectGroups.Count; i++)
                {
                    panelLeftOutEffectGroups[i].Play(true);
                }

                isShowingPanelLeft = false;
            }
            if (isShowingPanelRight)
            {
                for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
                {
                    panelRightOutEffectGroups[i].ResetTweensManual();
                }

                for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
                {
                    panelRightOutEffectGroups[i].Play(true);
                }

                isShowingPanelRight = false;
            }
        }

        DataIAPPack pack = DataSheet.IAPPacks.GetById(cellPackIndex);

        // A pack id missing from the sheet still gets the preview button, because the default
        // stays true.
        bool shouldShowAnimatedPreviewButton = true;
        if (pack != null)
        {
            shouldShowAnimatedPreviewButton = pack.showAnimatedPreview;
        }

        // The pack highlight is turned off while the popup is open, and OnPackViewCloseRequest
        // turns it back on.
        PackHighlightEffect.SetHighlightEffect(false);
        string location = string.Empty;

        if (SelectionType == SelectionType.Character)
        {
            location = "Character Selection";
        } 
        else if (SelectionType == SelectionType.Ride)
        {
            location = "Ride Selection";
        }
        else if (SelectionType == SelectionType.IAPPack)
        {
            location = "Pack Selection";
        }

        if (shouldShowAnimatedPreviewButton)
        {
            iapPackView.ShowPreviewButton(cellPackIndex, location, selectedIdentifier,
                delegate() {
                    OnClickedPackPreviewButton(cellPackIndex, selectedIdentifier, location);
            },
                delegate() {
                    OnPackViewCloseRequest();
            });
        }
        else
        {
            // A completed purchase redraws the whole view through SwitchSelectionView, so newly
            // unlocked items show as owned.
            iapPackView.ShowPurchaseButton(cellPackIndex, location, selectedIdentifier,
                delegate() {
                    SwitchSelectionView();
            },
                delegate () {
                    OnPackViewCloseRequest();
            });
        }
    }

    /// <summary>
    /// The panel flags were cleared when the pack view opened, so PlayPanelEffects slides back in
    /// the panels that the current state wants.
    /// </summary>
    private void OnPackViewCloseRequest()
    {
        // Close
        PlayPanelEffects();
        PackHighlightEffect.SetHighlightEffect(true);
    }

	/// <summary>
	/// Resets both in lists, waits a frame, then either plays in the wanted panels or plays out the
	/// visible ones, updating the panel flags to match.
	/// </summary>
	IEnumerator ResetLeftRightPanels(bool showPanels)
	{
		// Play effect here so that the transition happens when you press the button instead of when you change the selection
		for (int i = 0; i < panelLeftInEffectGroups.Count; i++)
		{
			panelLeftInEffectGroups[i].ResetTweensManual();
		}

		for (int i = 0; i < panelRightInEffectGroups.Count; i++)
		{
			panelRightInEffectGroups[i].ResetTweensManual();
		}
		yield return null;

		if (showPanels)
		{
			if (shouldShowPanelLeft)
			{
				for (int i = 0; i < panelLeftInEffectGroups.Count; i++)
				{
					panelLeftInEffectGroups[i].Play(true);
				}
				isShowingPanelLeft = true;
			}

			if (ShouldShowPanelRight)
			{
				for (int i = 0; i < panelRightInEffectGroups.Count; i++)
				{
					panelRightInEffectGroups[i].Play(true);
				}
				isShowingPanelRight = true;
			}
		}
		else
		{
			if (isShowingPanelLeft)
			{
				for (int i = 0; i < panelLeftOutEffectGroups.Count; i++)
				{
					panelLeftOutEffectGroups[i].ResetTweensManual();
				}

				for (int i = 0; i < panelLeftOutEffectGroups.Count; i++)
				{
					panelLeftOutEffectGroups[i].Play(true);
				}

				isShowingPanelLeft = false;
			}
			if (isShowingPanelRight)
			{
				for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
				{
					panelRightOutEffectGroups[i].ResetTweensManual();
				}

				for (int i = 0; i < panelRightOutEffectGroups.Count; i++)
				{
					panelRightOutEffectGroups[i].Play(true);
				}

				isShowingPanelRight = false;
			}
		}    
	}

    /// <summary>
    /// Opens the upgrade view for one stat of the current item. Each call adds a close handler that
    /// HideBoostView removes.
    /// </summary>
    public void ShowBoostView(int statNumber)
    {
        if (Tutorial.Step == 11)
        {
            Singleton<Tutorial>.Instance.HideStep("step_11");
        }

        PackHighlightEffect.SetHighlightEffect(false);

        selectionBoostView.OnBoostViewCloseRequest += OnBoostViewCloseRequest;
        selectionBoostView.Show(currentVisualData, currentPlayerSelectableUnlock, statNumber, OnStatUpgraded, OnShowBuyGoldPopup);
    }

    /// <summary>
    /// A forced refresh after an upgrade lets the displays redraw even when their inputs look
    /// unchanged, and then the summed stat levels are checked for the achievement.
    /// </summary>
    void OnStatUpgraded()
    {
        UpdateUserValues(true);
        CheckStatUpgradeAchievement();
    }

    void OnBoostViewCloseRequest()
    {
        HideBoostView();
    }

    public void HideBoostView()
    {
        PackHighlightEffect.SetHighlightEffect(true);
        selectionBoostView.Hide();
        selectionBoostView.OnBoostViewCloseRequest -= OnBoostViewCloseRequest;
    }

    /// <summary>
    /// Sets the max-out achievement only when the three levels add up to exactly 30. Example: 10,
    /// 10 and 10 triggers it; 10, 10 and 9 gives 29 and does not.
    /// </summary>
    void CheckStatUpgradeAchievement()
    {
        int statAmount = GetStatOneLevel() + GetStatTwoLevel() + GetStatThreeLevel();
        if (statAmount == 30)
        {
            if (SelectionType == SelectionType.Ride)
            {
                Singleton<SocialAchievements>.Instance.SetAchievementProgress(AchievementIdentifier.MaxOutARide, 100d);
            }

            if (SelectionType == SelectionType.Character)
            {
                Singleton<SocialAchievements>.Instance.SetAchievementProgress(AchievementIdentifier.MaxOutACharacter, 100d);
            }
        }
    }

    /// <summary>
    /// Opens the store at navigation index 1 unless a push is already running. The diamond variant
    /// below uses index 0.
    /// </summary>
    void OnGoToStoreGold()
    {
        if (NavigationController == null || NavigationController.IsInTransition || storeViewController == null)
        {
            return;
        }

        ignoreButtonsTryOut = false;
        storeViewController.SetAutoNavigateTo(1);
        NavigationController.PushViewController(storeViewController, true);
    }

    /// <summary>
    /// Shows a gold top-up popup. When diamonds are short as well, that popup continues into the
    /// diamond path below.
    /// </summary>
    void OnShowBuyGoldPopup(int goldItemCost)
    {
        instantBuyCurrencyPopupView.ShowBuyGoldPopup(goldItemCost, false, OnShowBuyDiamondPopup);
    }

    /// <summary>
    /// Prefers the limited diamond offer when the item costs less than the offer's value and the
    /// offer's cooldown is active. Example: a cost of 50, an offer value of 100 and an active
    /// cooldown show the bundle; otherwise the plain diamond popup opens.
    /// </summary>
    void OnShowBuyDiamondPopup(int diamondItemCost)
    {
        string iapKey = DataSheet.StoreItems.GetStoreIAPByLimitedOffeyKey("limited_offer_diamonds");
        DataStoreItem storeItem = DataSheet.StoreItems.GetStoreItemByIAP(iapKey);
        bool shouldShowOfferBundle = storeIAPPopupView != null && storeItem != null && diamondItemCost < storeItem.value && PlayerData.CooldownTimes.IsOnCooldown("limited_offer_diamonds");

        if (shouldShowOfferBundle)
        {
            storeIAPPopupView.ShowPurchaseButton(iapKey, GetReasonString());
        } 
        else
        {
            instantBuyCurrencyPopupView.ShowBuyDiamondsPopup(diamondItemCost, null);
        }
    }

    void OnGoToStoreDiamonds()
    {
        if (NavigationController == null || NavigationController.IsInTransition || storeViewController == null)
        {
            return;
        }

        ignoreButtonsTryOut = false;
        storeViewController.SetAutoNavigateTo(0);
        NavigationController.PushViewController(storeViewController, true);
    }

    /// <summary>
    /// Starts a store purchase of the current item's IAP and blocks input with the overlay until
    /// the result comes back.
    /// </summary>
    public void OnIAPPurchaseButtonClick()
    {
        objectPurchasingOverlay.SetActive(true);
        UnityIAP.Purchase(currentVisualData.iap, OnIAPPurchaseCallback);
    }

    /// <summary>
    /// On success it grants the item through the reward manager, refreshes currentVisualData, makes
    /// the item the viewing skin, saves it as the main skin and redraws the view. Failures only
    /// show the store's error popup.
    /// </summary>
    void OnIAPPurchaseCallback(TransactionResult transactionResult)
    {
        objectPurchasingOverlay.SetActive(false);

        if (transactionResult != TransactionResult.Succesfull)
        {
            UnityIAP.ShowErrorPopupForMessage(transactionResult);
            return;
        }

        // Show Reward
        DataReward dataReward = new DataReward();
        // The reward carries the item identifier in otherPrizes, so the reward manager unlocks
        // that character or ride.
        dataReward.otherPrizes = currentVisualData.identifier;
        SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAPPack, dataReward, "Ride Selection", string.Empty, null, 0, false);

        UREvents.TrackIAPPurchase(currentVisualData.identifier, GetReasonString(), "Character Selection");

        // Refresh and set the current adding skin to the now unlocked one
        currentVisualData = GetDataSelectable(currentVisualData.identifier);
        // Assigned directly so SaveSkinSelection selects this item as the main skin even if
        // another preview loaded in the meantime.
        currentViewingSkinIdentifier = currentVisualData.identifier;

        SaveSkinSelection();

        SwitchSelectionView();
    }

    /// <summary>
    /// Analytics location for the active tab. Unrecognized types report as character selection.
    /// </summary>
    string GetReasonString()
    {
        switch (SelectionType)
        {
            case SelectionType.Character:
                return "Character Selection";
            case SelectionType.Ride:
                return "Ride Selection";
            case SelectionType.IAPPack:
                return "Pack Selection";
            default:
                return "Character Selection";
        }
    }

    /// <summary>
    /// Shows a rewarded ad for diamonds, and also tracks the button click, which the other
    /// diamond-video handler does not.
    /// </summary>
    public void OnWatchVideoButtonClick()
    {
        UREvents.TrackClickedMainMenuButton("Watch Video");
        FabricEvents.LogShowVideoAdEvent ("Diamonds Button ( Selection Screen )");
        UREvents.TrackShowVideoAdEvent("Diamonds Button ( Selection Screen )");

        SpilAds.ShowRewardedAd(OnWatchedVideoAd);
    }

    /// <summary>
    /// A completed ad grants the selection-screen reward, with its location taken from the tab. The
    /// panels refresh whether or not the ad succeeded.
    /// </summary>
    void OnWatchedVideoAd(bool success)
    {
        if (success)
        {
            string location = string.Empty;
            if (SelectionType == SelectionType.Character)
            {
                location = "Character Selection";
            }
            else if (SelectionType == SelectionType.Ride)
            {
                location = "Ride Selection";
            }
            else
            {
                location = "Pack Selection";
            }

            SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.RewardDoubler, location, "ad_watchToEarn_Selection", string.Empty, null, 0, false);
        }

        UpdateUserValues();
    }

    /// <summary>
    /// Applies ad availability to the watch and try-out buttons. The ShouldShowRewardAds gate
    /// affects only these buttons, not cachedAdAvailable.
    /// </summary>
    void UpdateAdAvailability(bool available) 
    {
        Debug.Log("UpdateAdAvailability called. shouldShowWatchAdButton = " + shouldShowWatchAdButton);

        if (!GameController.ShouldShowRewardAds)
        {
            available = false;
        }

        if (objectWatchVideoForReward != null)
        {
            objectWatchVideoForReward.SetActive(shouldShowWatchAdButton && available);
        }

        if (objectTryOutVideoSkin != null)
        {
            objectTryOutVideoSkin.SetActive(available && ShouldShowPackTryoutButton());
        }

        // The stats view reads cachedAdAvailable, so it gets the ungated value.
        UpdateStatsView();
    }

    /// <summary>
    /// Offers a video try-out only for an unowned item whose viewed ride belongs to a pack that has
    /// not been tried out, and only once a level is chosen. The check uses the viewed ride even on
    /// the character tab.
    /// </summary>
    bool ShouldShowPackTryoutButton()
    {
        // Don't show the button when the player owns this ride already
        if (PlayerOwnsSelectable)
        {
            return false;
        }

        // Don't show the butotn when the ride isn't in a pack
        int packIndex = DataSheet.Rides.GetRidePackId(currentViewingRideSkinIdentifier);
        if (packIndex == -1)
        {
            return false;
        }

        // Or when you're already tried out this pack before
        bool didTryoutRide = PlayerData.TryOuts.DidTryOutPackFromRideId(currentViewingRideSkinIdentifier);
        return SelectedLevelType != LevelSelectionType.None && didTryoutRide == false;
    }

    /// <summary>
    /// Both callbacks store the raw value first, then apply it to the buttons.
    /// </summary>
    void OnRewardVideoAvailable() {
        cachedAdAvailable = true;
        UpdateAdAvailability(true);
    }

    void OnRewardVideoNotAvailable() {
        cachedAdAvailable = false;
        UpdateAdAvailability(false);
    }

    /// <summary>
    /// Offers to buy the last tried-out skin. A ride from a pack gets the pack purchase view;
    /// anything else gets the generic try-out offer. An already unlocked skin clears the record
    /// instead. It returns true once an offer path is reached.
    /// </summary>
    bool CheckTryOutBuy()
    {
        if (NavigationController == null || NavigationController.TopViewController != this)
        {
            return false;
        }

        string latestTryedOutIdentifier = PlayerData.TryOuts.LatestTryingOutIdentifier;

        if (string.IsNullOrEmpty(latestTryedOutIdentifier))
        {
            return false;
        }

        bool hasUnlocked = false;
        if (IdentifierUtil.IsCharacterId(latestTryedOutIdentifier))
        {
            hasUnlocked = PlayerData.CharacterUnlocks.HasUnlocked(latestTryedOutIdentifier);
        }
        else if (IdentifierUtil.IsRideId(latestTryedOutIdentifier))
        {
            hasUnlocked = PlayerData.RideUnlocks.HasUnlocked(latestTryedOutIdentifier);
        }

        // Clearing the identifier once the item is unlocked stops the offer from appearing on
        // later refreshes.
        if (hasUnlocked)
        {
            PlayerData.TryOuts.LatestTryingOutIdentifier = null;
            return false;
        }

        bool showIAPPopupView = false;

        if(IdentifierUtil.IsRideId(latestTryedOutIdentifier))
        {   
            DataRide dataRide = DataSheet.Rides.GetRideByIdentifier(latestTryedOutIdentifier);
            int packId = DataSheet.Rides.GetRidePackId(latestTryedOutIdentifier);

            // Rides that are not in a pack, and all characters, fall through to the generic offer
            // popup.
            if (packId != -1)
            {
                iapPackView.ShowPurchaseButton(packId, "Try Out Offer", latestTryedOutIdentifier, OnPackTryoutPurchaseSuccess, OnTryOutIAPClose);
                showIAPPopupView = true;
            }
        }

        if(showIAPPopupView == false && tryOutOfferPopup != null)
        {
            tryOutOfferPopup.Show(OnTryoutPurchaseSuccess, OnShowBuyDiamondPopup);
        }

        return true;
    }

    /// <summary>
    /// Follows the offer popup's visibility with up to one frame of lag, raising the flag while it
    /// shows and dropping it after it hides.
    /// </summary>
    void Update() {
        if (tryOutOfferPopup == null) {
            return;
        }

        if (ignoreButtonsTryOut && tryOutOfferPopup.IsShowing == false) {
            ignoreButtonsTryOut = false;
        }

        if (ignoreButtonsTryOut == false && tryOutOfferPopup.IsShowing == true) {
            ignoreButtonsTryOut = true;	
        }
    }

    /// <summary>
    /// After a pack bought from a try-out, the view reloads and the player's main ride is selected
    /// through the table.
    /// </summary>
    void OnPackTryoutPurchaseSuccess()
    {
        DataRide rideData = DataSheet.Rides.GetRideByIdentifier(PlayerData.RideSkinSelections.mainSelectedSkin.identifier);
        SwitchSelectionView();
        tableView.OnCellClicked(rideData);
    }

    /// <summary>
    /// Switches to the tab matching the bought skin and selects the player's main skin of that kind
    /// through the table.
    /// </summary>
    void OnTryoutPurchaseSuccess(string newSkinIdentifier)
    {
        bool isRide = IdentifierUtil.IsRideId(newSkinIdentifier);

        DataRide rideData = DataSheet.Rides.GetRideByIdentifier(PlayerData.RideSkinSelections.mainSelectedSkin.identifier);
        DataCharacter characterData = DataSheet.Characters.GetCharacterByIdentifier(PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier);

        if (isRide)
        {
            // Assigned directly instead of through SetSelection, so the preview reset done there
            // on a type change does not run here.
            SelectionType = SelectionType.Ride;
        }
        else
        {
            SelectionType = SelectionType.Character;
        }

        SwitchSelectionView();

        if (isRide)
        {
            tableView.OnCellClicked(rideData);
        }
        else
        {
            tableView.OnCellClicked(characterData);
        }
    }

    /// <summary>
    /// Dismissing the try-out offer forgets the tried-out skin, so CheckTryOutBuy stops offering
    /// it, and saves that state locally.
    /// </summary>
    void OnTryOutIAPClose()
    {
        PlayerData.TryOuts.LatestTryingOutIdentifier = null;

        // Save
        Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);
    }

    /// <summary>
    /// Routed through Back so the shared back button follows the same popup-first order.
    /// </summary>
    void OnExternalBackButtonClick()
    {
        Back();
    }

    /// <summary>
    /// Closes the topmost open popup first, in a fixed order. The screen itself is left only when
    /// none is open, no tutorial step other than 13 is active, and the navigation controller is not
    /// mid-transition.
    /// </summary>
    public override void Back()
    {
        if (Tutorial.IsActive && Tutorial.Step != 13)
        {
            return;
        }
        else if (iapPackView.IsShowing)
        {
            iapPackView.Hide();
        }
        else if (tryOutRecommandedRideOrCharacterPopup != null && tryOutRecommandedRideOrCharacterPopup.IsShowing)
        {
            tryOutRecommandedRideOrCharacterPopup.Hide();
        }
        else if (instantBuyCurrencyPopupView.IsShowing)
        {
            instantBuyCurrencyPopupView.Hide();
        }
        else if (selectionBoostView.IsShowing)
        {
            HideBoostView();
        }
        else if (tryOutOfferPopup.IsShowing)
        {
            // The flag is cleared here as well as in Update, so the next Back can leave without
            // waiting a frame.
            tryOutOfferPopup.Hide();
            ignoreButtonsTryOut = false;
        }
        else if (ignoreButtonsTryOut == false)
        {

            if (NavigationController == null || NavigationController.IsInTransition)
            {
                return;
            }

            if (Tutorial.Step == 13)
            {
                tableView.SetScrolling(true);
                Singleton<Tutorial>.Instance.HideStep("step_13");
            }

            base.Back();
        }
    }

    public void OnWatchVideoForRewardButtonClick()
    {
        FabricEvents.LogShowVideoAdEvent("Diamonds Button ( Selection Screen )");
        UREvents.TrackShowVideoAdEvent("Diamonds Button ( Selection Screen )");
        SpilAds.ShowRewardedAd(OnWatchedVideoAd);
    }

    /// <summary>
    /// buyMethod is "gold", "diamonds" or "videowatched". Short balances redirect to a top-up or
    /// pack offer and return. A successful unlock sets the achievement, saves the skin, refreshes
    /// the panels and saves player data.
    /// </summary>
    public void OnPurchaseSkinButtonClick(string buyMethod)
    {
        bool isGold = buyMethod == "gold";

        // Any other buyMethod string skips both balance checks and reaches the purchase below with
        // isGold false.
        if (isGold)
        {
            if (!PlayerData.Currencies.HasEnoughGoldForValue(currentVisualData.goldCost))
            {
                OnShowBuyGoldPopup(currentVisualData.goldCost);
                return;
            }
        }
        else if (buyMethod == "diamonds")
        {
            if (!PlayerData.Currencies.HasEnoughDiamondsForValue(currentVisualData.diamondCost))
            {
                // With subscription-only remote settings, a diamond shortfall opens the VIP popup
                // instead of any diamond offer.
                if (RemoteSettingsUtil.ShouldShowSubscriptionOnly)
                {
                    PopupUtil.Show("PopupVIPSubscription");
                    return;
                }
                else
                {
                    // The settings sheet decides between a configured pack and the diamond top-up
                    // popup.
                    if (DataSheet.Settings.GetBool("no_diamonds_show_purchase_diamonds") == false)
                    {
                        int index = DataSheet.Settings.GetInt("no_diamonds_pack_shown_id");
                        ShowPackView(index, currentVisualData.identifier);
                    }
                    else
                    {
                        OnShowBuyDiamondPopup(currentVisualData.diamondCost);
                    }

                    return;
                }
            }
        }

        bool hasUnlockedSkin = false;

        // A watched video unlocks the item without spending currency. The wallet event is sent on
        // success, and the queued wallet entry is reset on failure.
        if (buyMethod == "videowatched")
        {
            if (SelectionType == SelectionType.Character)
            {
                hasUnlockedSkin = PlayerData.CharacterUnlocks.UnlockCharacter(currentViewingSkinIdentifier, SpilWalletUtil.Reason_ItemBought, "Character Selection");
            }
            else if (SelectionType == SelectionType.Ride)
            {
                hasUnlockedSkin = PlayerData.RideUnlocks.UnlockRide(currentViewingSkinIdentifier, SpilWalletUtil.Reason_ItemBought, "Ride Selection");
            }

            if (hasUnlockedSkin)
            {
                SpilWalletUtil.SendWalletEvent(SpilWalletUtil.Reason_ItemBought);
            }
            else
            {
                SpilWalletUtil.ResetWalletQueue(SpilWalletUtil.Reason_ItemBought);
            }
        } 
        else if (SelectionType == SelectionType.Character)
        {
            hasUnlockedSkin = PlayerData.CharacterUnlocks.PurchaseCharacter(currentViewingSkinIdentifier, isGold, SpilWalletUtil.Reason_ItemBought, "Character Selection");
        }
        else if (SelectionType == SelectionType.Ride)
        {
            hasUnlockedSkin = PlayerData.RideUnlocks.PurchaseRide(currentViewingSkinIdentifier, isGold, SpilWalletUtil.Reason_ItemBought, "Ride Selection");
        }

        // A failed unlock, for example with too little currency, stops here and leaves the panels
        // unchanged.
        if (!hasUnlockedSkin)
        {
            return;
        }

        if(SelectionType == SelectionType.Character)
        {
            Singleton<SocialAchievements>.Instance.SetAchievementProgress(AchievementIdentifier.PurchaseACharacter, 100d);
        }

        if (SelectionType == SelectionType.Ride)
        {
            Singleton<SocialAchievements>.Instance.SetAchievementProgress(AchievementIdentifier.FirstRide, 100d);
        }

        // The skin is saved before currentVisualData is refreshed, and it relies on
        // currentViewingSkinIdentifier still naming the unlocked item.
        SaveSkinSelection();

        // Reloaded so currentPlayerSelectableUnlock is non-null and the panels switch to the owned
        // layout.
        currentVisualData = GetDataSelectable(currentViewingSkinIdentifier);
        currentPlayerSelectableUnlock = GetUnlockSelectable(currentVisualData.identifier);
        UpdateUserValues();

        // Save
        Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);

    }

    /// <summary>
    /// Re-reads the unlock record before saving, so an item unlocked elsewhere is treated as owned.
    /// </summary>
    public void OnSelectSkinButtonClick()
    {
        currentPlayerSelectableUnlock = GetUnlockSelectable(currentVisualData.identifier);
        SaveSkinSelection();

        UpdateUserValues();

        // Save
        Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);
    }

    /// <summary>
    /// The table's selected icon is refreshed when the subscription popup reports back.
    /// </summary>
    public void OnVIPButtonClick()
    {
        PopupUtil.Show("PopupVIPSubscription", tableView.UpdateSelectedIcon);
    }

    /// <summary>
    /// The selected identifier is built from the pack id, for example pack 7 gives "pack7".
    /// </summary>
    public void OnPackPreviewButtonClick(DataIAPPack pack)
    {
        OnClickedPackPreviewButton(pack.id, "pack" + pack.id, "Pack Selection");
    }

    /// <summary>
    /// Previews the pack linked to the current item, with the analytics location taken from the
    /// tab.
    /// </summary>
    public void OnPackPreviewButtonClick()
    {
        string location = string.Empty;
        if (SelectionType == SelectionType.Character)
        {
            location = "Character Selection";
        }
        else if (SelectionType == SelectionType.Ride)
        {
            location = "Ride Selection";
        }
        else if (SelectionType == SelectionType.IAPPack)
        {
            location = "Pack Selection";
        }

        OnClickedPackPreviewButton(currentVisualData.cellPackIndex, currentVisualData.identifier, location);
    }

    /// <summary>
    /// Without a watched video it shows a rewarded ad and calls itself again with true on success.
    /// With one, it records the try-out, saves the selection, picks a level if none is set, logs it
    /// and starts the level. Items already tried out return at once.
    /// </summary>
    public void OnTryOutButtonClick(bool didWatchVideo = false)
    {
        if (PlayerData.TryOuts.DidTryOutId(currentViewingSkinIdentifier)) // Double check for skins, just in case
        {
            return;
        }

        if (PlayerData.TryOuts.DidTryOutPackFromRideId(currentViewingRideSkinIdentifier)) // Double check for tryout on pack for rides, just in case
        {
            return;
        }

        if (didWatchVideo == false)
        {
            FabricEvents.LogShowVideoAdEvent("Try-out Button ( Selection Screen )");
            UREvents.TrackShowVideoAdEvent("Try-out Button ( Selection Screen )");
            // The panels refresh after the ad whether it succeeded or not. On success the
            // recursive call has already run by then.
            SpilAds.ShowRewardedAd((bool succes) => {
                if (succes)
                {
                    OnTryOutButtonClick(true); 
                }

                UpdateUserValues();
            });

            return;
        }

        // Tryout
        string currentlySelectedSkinIdentifier = null;
        // Any type other than Character or Ride leaves the current skin null, and that null is
        // passed to the try-out record.
        if(SelectionType == SelectionType.Character)
        {
            currentlySelectedSkinIdentifier = PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier;
        }
        else if (SelectionType == SelectionType.Ride)
        {
            currentlySelectedSkinIdentifier = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;
        }

        // When the try-out record refuses, nothing is saved and the level does not start.
        bool didTryOut = this.PlayerData.TryOuts.TryOutIdentifier(currentlySelectedSkinIdentifier, currentViewingSkinIdentifier);
        if (!didTryOut)
        {
            return;
        }

        // Save
        SaveSkinSelection();

        currentVisualData = GetDataSelectable(currentViewingSkinIdentifier);
        currentPlayerSelectableUnlock = GetUnlockSelectable(currentVisualData.identifier);
        UpdateUserValues();

        // Save
        Singleton<GameController>.Instance.SavePlayerData(includeCloudSave: false);

        // Level index 0 is replaced by the last unlocked level, with 1 as the minimum. Example: a
        // result of 0 becomes 1, and 6 stays 6, with the world index derived from it.
        if (PlayerData.selectedLevelIndex == 0)
        {
            int lastUnlockedLevel = PlayerData.LevelScores.GetLastUnlockedLevelBasedOnPlayerLevelAndScores();
            if (lastUnlockedLevel < 1)
            {
                lastUnlockedLevel = 1;
            }

            PlayerData.selectedLevelIndex = lastUnlockedLevel;
            PlayerData.SelectedWorldIndex = DataSheet.Levels.GetWorldIndexForLevelIndex(PlayerData.selectedLevelIndex);
        }

        // The fallback name is logged when the sheet has no entry for the tried identifier.
        string nameOfCharacterOrRide = "UNKOWN";
        string location = "CharacterRide Right Panel";

        if (SelectionType == SelectionType.Character)
        {
            DataCharacter characterData = DataSheet.Characters.GetCharacterByIdentifier(currentViewingSkinIdentifier);
            if (characterData != null)
            {
                nameOfCharacterOrRide = characterData.name;
            }

            FabricEvents.LogTryoutCharacter(nameOfCharacterOrRide);
            UREvents.TrackTryoutCharacter(nameOfCharacterOrRide, location);
        } 
        else if (SelectionType == SelectionType.Ride)
        {
            DataRide rideData = DataSheet.Rides.GetRideByIdentifier(currentViewingSkinIdentifier);
            if (rideData != null)
            {
                nameOfCharacterOrRide = rideData.name;
            }

            FabricEvents.LogTryoutRide(nameOfCharacterOrRide);
            UREvents.TrackTryoutRide(nameOfCharacterOrRide, location);
        }

        selectionStartController.OnStartLevelButtonClicked(true);
    }

	public void OnOfferWallButtonClick() {
		UREvents.TrackClickedMainMenuButton("Offer Wall");

        tapjoyOfferwallHandler.RequestAndOpenOfferwall("Offer Wall Button ( Selection Screen )");

	}

	/// <summary>
	/// Shows or hides the offerwall button to match availability. The change handler below passes
	/// on only the new value.
	/// </summary>
	void UpdateOfferWallAvailability(bool available) {
		objectOfferWallForReward.SetActive(available);
	}

	void OnOfferWallAvailable(bool oldValue, bool newValue) {
		UpdateOfferWallAvailability(newValue);
	}
    #endregion

    /// <summary>
    /// Groups a buy-button container with its diamond and gold cost labels so both buy layouts can
    /// be edited in the inspector and updated through one call.
    /// </summary>
    [Serializable]
    class ButtonContainer
    {
        public GameObject objectContainer;
        public Text textButtonDiamonds;
        public Text textButtonGold;

        /// <summary>
        /// Writes both costs as plain integers, skipping any label that is not assigned.
        /// </summary>
        public void UpdateCosts(int diamondCost, int goldCost)
        {
            if (textButtonDiamonds != null)
            {
                textButtonDiamonds.text = diamondCost.ToString();
            }
            if (textButtonGold != null)
            {
                textButtonGold.text = goldCost.ToString();
            }
        }
    }
}
