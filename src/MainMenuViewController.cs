/*
 * Runs the game's main menu as a navigation-stack view controller. A startup coroutine waits for
 * the data sheet, player data, the navigation controller and world selections to be ready. It then
 * either pushes the tutorial or uses navigation tokens stored on player data to jump straight to
 * another screen. Appearance callbacks refresh labels and platform, VIP, daily-challenge and
 * level-editor buttons, and run a daily login check once per entry; that check either grants the
 * daily bonus or may offer a Facebook connect popup. Button handlers push other view controllers,
 * and most are gated by an ignoreButtons flag that SetIgnoreInput raises during async work and
 * that Update clears after a five-second timeout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TSGUI;
using System;

using UnityEngine.SceneManagement;

/// <summary>
/// The screens this menu pushes come from serialized fields, not runtime lookups, so a field left
/// unassigned shows up only when the matching path runs.
/// </summary>
public sealed class MainMenuViewController : TSViewController
{
    //------------------------------------------------------------------------------
    // Static members
    //------------------------------------------------------------------------------
    public static bool CanShowDailyLogin;
    /// <summary>
    /// Read only by Start, after pending navigation has been handled, to decide whether
    /// ShowPromoType runs; nothing in this class assigns it.
    /// </summary>
    public static bool ShowPromo;

    [Header("Internal elements.")]
    [SerializeField] Text textWatchToEarnRewardValue;
    [SerializeField] GameObject buttonWatchToEarn;
    [SerializeField] GameObject objectToGooglePlay;
    [SerializeField] GameObject objectToGameCenter;
    [SerializeField] GameObject objectNewMissions;
    [SerializeField] GameObject objectInputblockOverlay;
    [SerializeField] GameObject objectVIPButton;
    [SerializeField] GameObject objectLevelEditorButton;
    [SerializeField] GameObject objectDailyChallengeButton;
    [SerializeField] GameObject objectLeaderboardButton;
    [SerializeField] Button buttonQuests;
    [SerializeField] SceneInitializer sceneInitializer;

    [Header("External elements.")]
    [SerializeField] TSViewController levelCreatorTopRatedViewController;
    [SerializeField] TSViewController levelCreatorNewViewController;
    [SerializeField] TSViewController levelCreatorDownloadViewController;
    [SerializeField] TSViewController levelCreatorCreateViewController;
    [SerializeField] SelectionViewController selectionViewController;
    [SerializeField] LevelSelectionViewController levelSelectionViewController;
    [SerializeField] TSViewController settingsViewController;
    [SerializeField] DailyQuestViewController dailyquestViewController;
    [SerializeField] StoreViewController storeViewController;
    [SerializeField] TutorialViewController tutorialCharacterSelectViewController;
    [SerializeField] PlayerStatsViewController playerStatsViewController;

    [SerializeField] DailyChallengeViewController dailyChallengeViewController;
    [SerializeField] DailyChallengePromoViewController dailyChallengePromoViewcontroller;

    [SerializeField] PackPreviewViewController packPreviewViewController;
    [SerializeField] PackContentDisplay packContentsDisplay;

    [SerializeField] private PromoScreenShower promoscreenShower;

    /// <summary>
    /// Makes CheckDailyLogin run at most once per visit from Start or ViewDidAppear;
    /// ViewWillDisappear resets it so the next visit checks again, while OnApplicationFocus calls
    /// the check without consulting it.
    /// </summary>
    bool didCheckDailyLoginOnEnter;
    /// <summary>
    /// While true, most click handlers and Back return early; it is changed only through
    /// SetIgnoreInput, so the overlay and the timeout countdown stay in step with it.
    /// </summary>
    bool ignoreButtons = false;

    /// <summary>
    /// Snapshot of the remote watch-ad setting taken in OnEnable; when false, UpdateAdAvailability
    /// keeps the watch button hidden whatever the ad SDK reports.
    /// </summary>
    bool shouldShowWatchAdButton = false;

    /// <summary>
    /// Set by PopToRootAndNavigateToOtherViewControllers and consumed by the next ViewDidAppear,
    /// which runs the token navigation instead of the usual appear work.
    /// </summary>
    bool shouldNavigateToOtherViewcontrollers = false;

    /// <summary>
    /// Starts at -1 so the first UpdateTextValues call writes the label, unless the configured
    /// amount is itself -1.
    /// </summary>
    private int cachedWatchToEarnRewardValue = -1;

    /// <summary>
    /// These accessors look up the current instance on every read rather than caching it, so
    /// PlayerData and DataSheet can be null until loading finishes, which is why Start polls them.
    /// </summary>
    private SocialNetworkWrapper SocialNetwork {
        get { return Singleton<SocialNetworkWrapper>.Instance; }
    }

    private PlayerData PlayerData {
        get { return GameController.PlayerData; }
    }

    private ParsedDataSheet DataSheet {
        get { return GameController.DataSheet; }
    }

    private DailyChallengeController DailyChallengeController {
        get { return Singleton<DailyChallengeController>.Instance; }
    }

    private URQuestManager QuestManager
    {
        get { return GameController.QuestManager; }
    }

    /// <summary>
    /// Every branch below calls Complete with the same key before the coroutine can stall on
    /// CanShowDailyLogin, so the scene initializer is not held up waiting for the menu to become
    /// visible.
    /// </summary>
    IEnumerator Start()
    {
        sceneInitializer.WaitForCompletion("MainMenuViewController");

        // Polls once per frame until the game controller has both the parsed data sheet and the
        // player data.
        while (DataSheet == null || PlayerData == null)
            yield return null;

        //wait for load from playerprefs
        yield return null;

        // Wait for the controller to have a reference to the navigation controller.
        // ( If we dont do this, the button presses will cause javelin errors )
        while (NavigationController == null)
            yield return null;

        // Waits for the menu character ride setup, so later pushes do not overlap it.
        while (MenuCharacterRideInitialization.IsWaitingForCompletion)
            yield return null;

        // World selections are initialised only when no tutorial is pending or running, with one
        // extra frame after they report loaded before Init is called.
        if (!Tutorial.ShouldPlay && !Tutorial.IsActive)
        {
            while (!WorldController.HasWorldLevelselectionsLoaded())
                yield return null;

            yield return null;

            SingleSceneSingleton<WorldController>.Instance.Init();
        }

        yield return null;

        // The quests button is shown only when daily quests are enabled.
        GUIUtil.SetActive(buttonQuests, URQuestManager.IsDailyQuestEnabled);

        if (selectionViewController != null) {
            selectionViewController.ResetPreviewSkinToMainSelectedSkin();
        }

        bool showMainMenuTransition = false;

        // If there are no views on the navigation controller, then no transition will happen,
        // otherwise we refresh here in case something has happened.
        if (NavigationController.TopViewController == this && !IsInTransition)
        {
            // A pending tutorial that has not started wins over everything else: the
            // character-select tutorial is pushed and the coroutine ends, skipping the daily
            // login, VIP and daily challenge steps below.
            if (Tutorial.ShouldPlay && !Tutorial.IsActive) {
                NavigationController.PushViewController(tutorialCharacterSelectViewController);
                sceneInitializer.Complete("MainMenuViewController");
                yield break;
            }
            else {
                // Queueing lets the token navigation and the promo push one after another without
                // the second being dropped mid-transition; it is turned off again once both have
                // been issued.
                NavigationController.allowTransitionQueueing = true;

                // Passes false because queueing was already enabled just above, so the method must
                // not turn it off early.
                NavigateToOtherViewControllers(false);

                //handle promos
                if (ShowPromo)
                {
                     ShowPromoType();
                }

                NavigationController.allowTransitionQueueing = false;

                sceneInitializer.Complete("MainMenuViewController");
            }
        } else {
            // The menu is not on top or is mid-transition, so nothing is pushed; the initializer
            // is still released.
            sceneInitializer.Complete("MainMenuViewController");
        }

        // ViewDidAppear sets this flag, so the rest of the coroutine runs only once the menu has
        // actually appeared.
        while (!CanShowDailyLogin)
            yield return null;

        if (showMainMenuTransition)
        {
            StartTransitionIn();
            Parallax.Active = true;
        }

        UpdateUserValues();

        if (!didCheckDailyLoginOnEnter)
        {
            // It really only ever gets called OnEnter, but just in case.
            CheckDailyLogin();
            didCheckDailyLoginOnEnter = true;
        }

        UpdateTextValues();

        // Fix for events / video ad buttons not showing up in startup popup
        packContentsDisplay.isVisible.value = true;

        // VIP visibility depends on store data, so it is refreshed only after Unity IAP finishes
        // initialising.
        while (!UnityIAP.IsInitialized)
            yield return null;

        UpdateVIPButtonVisibility();

        if(Tutorial.IsActive)
            yield break;

        if(Application.internetReachability == NetworkReachability.NotReachable)
            yield break;

        // The version check has three outcomes: a valid version initialises daily challenge mode
        // silently, an error shows the generic error popup, and an outdated version stops score
        // polling and offers an update popup whose confirm opens the app store.
        DailyChallengeController.HasValidGameversionForTrackpieces((validVersion, hasError) => {
            if (validVersion == true) {
                DailyChallengeController.InitializeDailyChallengeMode(null, null);
            } else if (hasError == true) {
                ShowErrorPopup();
            } else {
                DailyChallengeController.StopGetScoreRoutine();
                PopupUtil.Show("PopupAppUpdate", () => {
                    RateAppView.OpenAppStore();
                });
            }
        });

        // Cached Tapjoy diamonds are paid out here, on each ViewDidAppear and on regaining focus,
        // whenever the cached amount is positive.
        if (PlayerData.cachedAmountTapjoyDiamondsToReward > 0) {
            Singleton<TapjoyWrapper>.Instance.AddCachedTapjoyDiamondsToUphillRush();
        }
    }

    /// <summary>
    /// Priority is the VIP subscription popup first, then the daily challenge promo, then an
    /// animated pack; during the tutorial the promo type stays Unkown, so only the VIP popup can
    /// show.
    /// </summary>
    private void ShowPromoType() {
        PromoType promoToShow = PromoType.Unkown;

        if (!Tutorial.IsActive) {
            promoToShow = promoscreenShower.DeterminePromoPopup (PlayerData.PromotypeToShowIndex);
        }

        if (VIPPromotionData.ShouldShowLevelSelectPopup) {
            PopupUtil.Show ("PopupVIPSubscription");
            VIPPromotionData.MarkLevelSelectPopupShown ();
        }
        else if (promoToShow == PromoType.DailychallengePromo) {
            NavigationController.PushViewController (dailyChallengePromoViewcontroller);
        }
        else if (promoToShow == PromoType.AnimatedPack) {
            // While the starter pack is available, its pack contents view is shown; otherwise a
            // preview pack is chosen from the rotation below.
            if(Singleton<GameController>.Instance.StarterPackIsAvailable()){
                ViewControllerReferencer.PackContentsViewController.pack.value = DataSheet.IAPPacks.GetById(5);
                NavigationController.PushViewController(ViewControllerReferencer.PackContentsViewController);
            }else{
                // The stored preview index selects a position in the comma-separated
                // "packpreview_order_by_id" setting, and the number found there is the pack id to
                // show.
                int indexForPreviewPackToShow = PlayerData.PreviewPackToShowIndex;
                int indexToUse = DataSheet.Settings.GetNumberInCommaSeparatedString("packpreview_order_by_id",indexForPreviewPackToShow);

                DataIAPPack currentPackToShow = DataSheet.IAPPacks.GetById(indexToUse);

                packPreviewViewController.SetData (currentPackToShow, "Promo Popup ( Coming from gameplay )", null);
                NavigationController.PushViewController (packPreviewViewController);
            }

        }
    }

    /// <summary>
    /// Pops without animation and defers the token navigation to ViewDidAppear, so the pushes
    /// happen only after the menu is visible again.
    /// </summary>
    public void PopToRootAndNavigateToOtherViewControllers()
    {
        NavigationController.PopToRootViewController(false);
        shouldNavigateToOtherViewcontrollers = true;
    }

    /// <summary>
    /// Handles two independent tokens. The first chooses a destination screen, and the second may
    /// push a selection screen on top of it after a tryout session. A first token with no matching
    /// case leaves the menu as the destination and plays its own transition in.
    /// </summary>
    void NavigateToOtherViewControllers(bool allowTransitionQueing = false)
    {
        bool shouldStartTransition = false;

        if (allowTransitionQueing)
            NavigationController.allowTransitionQueueing = true;

        // A DailyChallenge token without network breaks out without pushing and without starting
        // the menu transition.
        switch (PlayerData.navigateToToken)
        {
            case NavigateToType.Worldmap:
            case NavigateToType.Worldmap_From_Game:
                {
                    NavigationController.PushViewController(levelSelectionViewController);
                    break;
                }
            case NavigateToType.Store:
                {
                    NavigationController.PushViewController(storeViewController);
                    break;
                }
            case NavigateToType.Select_Character:
                {
                    selectionViewController.SetSelection(LevelSelectionType.Normal, SelectionType.Character);
                    NavigationController.PushViewController(selectionViewController);
                    packContentsDisplay.isVisible.value = false;
                    break;
                }
            case NavigateToType.Select_Ride:
            case NavigateToType.Select_Ride_FromPopup:
                {
                    selectionViewController.SetSelection(LevelSelectionType.Normal, SelectionType.Ride);
                    NavigationController.PushViewController(selectionViewController);
                    packContentsDisplay.isVisible.value = false;
                    break;
                }
            case NavigateToType.LevelCreator_TopRated:
                {
                    NavigationController.PushViewController(levelCreatorTopRatedViewController);
                    break;
                }
            case NavigateToType.LevelCreator_New:
                {
                    NavigationController.PushViewController(levelCreatorNewViewController);
                    break;
                }
            case NavigateToType.LevelCreator_Download:
                {
                    NavigationController.PushViewController(levelCreatorDownloadViewController);
                    break;
                }
            case NavigateToType.LevelCreator_Create:
                {
                    NavigationController.PushViewController(levelCreatorCreateViewController);
                    break;
                }
            case NavigateToType.DailyChallenge: {
                    if(Application.internetReachability == NetworkReachability.NotReachable) {
                        break;
                    }

                    packContentsDisplay.isVisible.value = false;
                    NavigationController.PushViewController (dailyChallengeViewController);
                    break;
                }
            default:
                {
                    shouldStartTransition = true;
                    break;
                }
        }

        // The first token is cleared whatever happened above, so a skipped daily challenge jump is
        // not retried.
        PlayerData.navigateToToken = NavigateToType.None;

        switch(PlayerData.navigateToTokenTwo)
        {
            // Coming back from a tryout: if the selected level has a recorded fastest time,
            // selection advances to the next level and its world. For example, a time of 42.5 on
            // level 3 moves selection to level 4, while 0 or float.MaxValue counts as not
            // completed and keeps level 3.
            case NavigateToType.Select_Character: {
                PlayerData.TryOuts.IsComingBackFromTryoutSession = false;

                float currentlevelTime = PlayerData.LevelScores.GetLevelFastestTimeById(PlayerData.selectedLevelIndex);
                bool levelHasBeenComplete = currentlevelTime > 0 && currentlevelTime < float.MaxValue;

                if(levelHasBeenComplete) {
                    PlayerData.selectedLevelIndex++;
                    PlayerData.SelectedWorldIndex = DataSheet.Levels.GetWorldIndexForLevelIndex(PlayerData.selectedLevelIndex);
                }

                packContentsDisplay.isVisible.value = false;
                selectionViewController.SetSelection(LevelSelectionType.Normal, SelectionType.Character);
                NavigationController.PushViewController(selectionViewController);
                // The second token is cleared only in its two handled cases; any other value is
                // left in place.
                PlayerData.navigateToTokenTwo = NavigateToType.None;

                break;
            }
            case NavigateToType.Select_Ride: {
                PlayerData.TryOuts.IsComingBackFromTryoutSession = false;

                float currentlevelTime = PlayerData.LevelScores.GetLevelFastestTimeById(PlayerData.selectedLevelIndex);
                bool levelHasBeenComplete = currentlevelTime > 0 && currentlevelTime < float.MaxValue;

                if(levelHasBeenComplete) {
                    PlayerData.selectedLevelIndex++;
                    PlayerData.SelectedWorldIndex = DataSheet.Levels.GetWorldIndexForLevelIndex(PlayerData.selectedLevelIndex);
                }

                packContentsDisplay.isVisible.value = false;
                selectionViewController.SetSelection(LevelSelectionType.Normal, SelectionType.Ride);
                NavigationController.PushViewController(selectionViewController);
                PlayerData.navigateToTokenTwo = NavigateToType.None;

                break;
            }
        }

        // Only resets queueing if this call enabled it; Start calls with false and manages the
        // flag itself.
        if(allowTransitionQueing)
            NavigationController.allowTransitionQueueing = false;

        // Needs to be called last due to queuing issues with popup view controllers.
        if (shouldStartTransition)
        {
            StartTransitionIn();
            Parallax.Active = true;
        }
    }

    /// <summary>
    /// The VIP subscription handler added here is removed in ViewWillDisappear, so updates arrive
    /// only while the menu is visible.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        UnityIAP.OnVIPSubscriptionUpdated += UpdateVIPButtonVisibility;

        UpdateTextValues();

        Parallax.Active = true;

        if (playerStatsViewController != null) {
            playerStatsViewController.ShowPlayerStats();
        }

        // The shared player stats bar hides its back button on the menu; ViewWillDisappear shows
        // it again unless a tutorial is pending.
        if (playerStatsViewController.IsShowingBackButton()) {
            playerStatsViewController.HideBackButton();
        }

        UpdateUserValues();
    }

    /// <summary>
    /// When token navigation is pending it runs and returns early, skipping the daily login check,
    /// VIP refresh, Tapjoy payout and screen tracking for this appearance.
    /// </summary>
    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        if (shouldNavigateToOtherViewcontrollers)
        {
            NavigateToOtherViewControllers(true);
            shouldNavigateToOtherViewcontrollers = false;
            return;
        }
        else
        {
            // Setting this unblocks a Start coroutine still waiting on it; the condition below
            // therefore depends only on whether the check already ran this visit.
            CanShowDailyLogin = true;
            SetIgnoreInput(false);
            // We need to do this here in case the main menu is the first visible view controller.
            if (CanShowDailyLogin && !didCheckDailyLoginOnEnter)
            {
                CheckDailyLogin();
                didCheckDailyLoginOnEnter = true;
            }
        }

        // Fix for events / video ad buttons not showing up in startup popup
        packContentsDisplay.isVisible.value = true;
        UpdateVIPButtonVisibility();

        if (PlayerData.cachedAmountTapjoyDiamondsToReward > 0) {
            Singleton<TapjoyWrapper>.Instance.AddCachedTapjoyDiamondsToUphillRush();
        }

        UREvents.SetCurrentScreen("Main Menu");
    }

    /// <summary>
    /// Writes the watch-to-earn diamond amount only when it differs from the cached value; a
    /// missing reward row leaves the label unchanged.
    /// </summary>
    void UpdateTextValues()
    {
        if (textWatchToEarnRewardValue != null)
        {
            var rewardData = DataSheet.Rewards.GetById("advertisement_watchvideo");
            if (rewardData != null && cachedWatchToEarnRewardValue != rewardData.rewardData.diamondAmount)
            {
                textWatchToEarnRewardValue.text = rewardData.rewardData.diamondAmount.ToString();
                cachedWatchToEarnRewardValue = rewardData.rewardData.diamondAmount;
            }
        }
    }

    public override void ViewWillDisappear(bool animated)
    {
        UnityIAP.OnVIPSubscriptionUpdated -= UpdateVIPButtonVisibility;

        if (!playerStatsViewController.IsShowingBackButton() && !Tutorial.ShouldPlay) {
            playerStatsViewController.ShowBackButton();
        }

        // Clearing both flags makes the next visit wait for ViewDidAppear and run the daily login
        // check again.
        CanShowDailyLogin = false;
        didCheckDailyLoginOnEnter = false;
        Parallax.Active = false;

        base.ViewWillDisappear(animated);
    }

    /// <summary>
    /// Shows the new-missions marker until today's quests have been seen, then sets the platform
    /// social buttons. On Android the Google Play button's parent group is hidden for USA builds
    /// and shown otherwise; on other platforms Google Play is hidden and Game Center shown.
    /// </summary>
    void UpdateUserValues()
    {
        if (QuestManager != null) {
            var shouldShowNewMissionsMarker = !QuestManager.HasSeenQuestsForToday;
            if (objectNewMissions != null)
            {
                objectNewMissions.SetActive(shouldShowNewMissionsMarker);
            }
        }

        if (objectToGooglePlay != null && objectToGameCenter != null)
        {
            if (Constants.OPERATING_TYPE == OperatingType.Android)
            {
                if (Constants.GAME_TYPE == GameType.USA)
                {
                    objectToGooglePlay.transform.parent.gameObject.SetActive(false);
                    objectToGameCenter.SetActive(false);
                }
                else
                {
                    objectToGooglePlay.transform.parent.gameObject.SetActive(true);
                    objectToGameCenter.SetActive(false);
                }
            }
            else
            {
                objectToGooglePlay.SetActive(false);
                objectToGameCenter.SetActive(true);
            }
        }
        UpdateVIPButtonVisibility();
        UpdateDailyChallengeButtonVisibility();
        UpdateLevelEditorButtonVisibility();
        }

    /// <summary>
    /// The VIP button is shown only in Original builds on iOS, and only when player data says VIP
    /// should show; on every other build it is hidden.
    /// </summary>
    void UpdateVIPButtonVisibility()
    {
        if (objectVIPButton == null)
        {
            return;
        }

        var shouldShowVIPButton = PlayerData.ShouldShowVIP;

        if (Constants.GAME_TYPE == GameType.Original && Constants.OPERATING_TYPE == OperatingType.IOS) {
            objectVIPButton.SetActive(PlayerData.ShouldShowVIP);
        } else {
            objectVIPButton.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the level editor button when the remote segment flag is set or the current language
    /// matches either remotely configured language. This method only hides it, nothing here turns
    /// it back on, and the inputs it used are logged.
    /// </summary>
    void UpdateLevelEditorButtonVisibility()
    {
        var currentLanguage = Singleton<TSLocalization>.Instance.localizationSetting.value;

        if (RemoteSettingsUtil.ShouldDisableLevelEditorForSegment ||
            currentLanguage.languageString == RemoteSettingsUtil.DisableLevelEditorForLanguage_01 ||
            currentLanguage.languageString == RemoteSettingsUtil.DisableLevelEditorForLanguage_02)
        {
            objectLevelEditorButton.SetActive(false);
        }

        string text = string.Empty;
        text += "currentLanguage = " + currentLanguage.languageString + "\n";
        text += "RemoteSettingsUtil.ShouldDisableLevelEditorForSegment = " + RemoteSettingsUtil.ShouldDisableLevelEditorForSegment + "\n";
        text += "RemoteSettingsUtil.DisableLevelEditorForLanguage_01 = " + RemoteSettingsUtil.DisableLevelEditorForLanguage_01 + "\n";
        text += "RemoteSettingsUtil.DisableLevelEditorForLanguage_02 = " + RemoteSettingsUtil.DisableLevelEditorForLanguage_02;

        Debug.Log(text);
    }

    /// <summary>
    /// Same rule as the level editor check, using the daily challenge remote settings, and it hides
    /// both the daily challenge and leaderboard buttons together.
    /// </summary>
    void UpdateDailyChallengeButtonVisibility() {
        var currentLanguage = Singleton<TSLocalization>.Instance.localizationSetting.value;

        if (RemoteSettingsUtil.ShouldDisableDailyChallengeForSegment ||
            currentLanguage.languageString == RemoteSettingsUtil.DisableDailyChallengeForLanguage_01 ||
            currentLanguage.languageString == RemoteSettingsUtil.DisableDailyChallengeForLanguage_02) {
            objectDailyChallengeButton.SetActive(false);
            objectLeaderboardButton.SetActive(false);
        }

        string text = string.Empty;
        text += "currentLanguage = " + currentLanguage.languageString + "\n";
        text += "RemoteSettingsUtil.ShouldDisableDailyChallengeForSegment = " + RemoteSettingsUtil.ShouldDisableDailyChallengeForSegment + "\n";
        text += "RemoteSettingsUtil.DisableDailyChallengeForLanguage_01 = " + RemoteSettingsUtil.DisableDailyChallengeForLanguage_01 + "\n";
        text += "RemoteSettingsUtil.DisableDailyChallengeForLanguage_02 = " + RemoteSettingsUtil.DisableDailyChallengeForLanguage_02;

        Debug.Log(text);
    }

    /// <summary>
    /// Does nothing during the tutorial, without player data, or while in transition. Start and
    /// ViewDidAppear still mark the check done after such a skip, so it is retried from
    /// OnApplicationFocus or on the next visit.
    /// </summary>
    public void CheckDailyLogin()
    {
        if (Tutorial.IsActive || PlayerData == null)
        {
            return;
        }

        if (!IsInTransition)
        {
            if (PlayerData.DailyLogins.IsANewLoginDay())
            {
                OnNewDay();
            }
            else
            {
                CheckForTeaseFacebookConnect();
            }
        }
    }

    /// <summary>
    /// Resets the once-per-day flags, restarts time-limited offers, schedules the next daily bonus
    /// notification and grants the daily bonus reward.
    /// </summary>
    void OnNewDay()
    {
        PlayerData.HasSeenUserRateAppToday = false;
        PlayerData.HasUsedForcedTryoutToday = false;

        // Time limited offers are reset on new day - this allows them to show again after each day.
        DataSheet.CooldownTimes.StartTimeLimitedOffers(true,true);

        NotificationsHandler.ScheduleDailyBonusNotification();

        // Show the daily login.
        SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.DailyBonus);
    }

    /// <summary>
    /// While the launch scene is still loaded, the tease is deferred until that scene unloads so it
    /// does not appear behind the splash.
    /// </summary>
    void CheckForTeaseFacebookConnect()
    {
        string launchSceneName = "LaunchScene";
        Scene launchScene = SceneManager.GetSceneByName(launchSceneName);
        if(launchScene.isLoaded) {
            StartCoroutine(WaitForSplashScreenRoutine(ShowTeaseFacebookConnect));
        } else {
            ShowTeaseFacebookConnect();
        }
    }

    /// <summary>
    /// The tease shows only when the menu is on top, the player has no login token, the network is
    /// reachable and the cooldown has expired. The cooldown is stamped before the popup opens, so
    /// dismissing it also counts.
    /// </summary>
    void ShowTeaseFacebookConnect()
    {
        if (NavigationController.TopViewController != this)
        {
            return;
        }

        if (!string.IsNullOrEmpty(PlayerData.LoginToken))
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (!PlayerData.CooldownTimes.IsOnCooldown("facebook_tease"))
        {
            PlayerData.CooldownTimes.SetCooldownUtcNow("facebook_tease");
            PopupUtil.Show("FacebookConnectRewardPreview", () =>
            {
                // Network is checked again on confirm because it can drop while the popup is open;
                // the login result is ignored.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    PopupUtil.Show("error_nointernet");
                    return;
                }
                SocialNetwork.LoginToNetwork(TSSocialNetwork.Facebook, (success, error) => { });
            },
            () => { return; });
        }
    }

    /// <summary>
    /// Re-checks the scene's loaded state every 0.1 seconds and calls the callback, if any, once it
    /// has unloaded.
    /// </summary>
    IEnumerator WaitForSplashScreenRoutine(Action callback) {
        string launchSceneName = "LaunchScene";
        Scene launchScene = SceneManager.GetSceneByName(launchSceneName);

        while(launchScene.isLoaded) {
            yield return CoroutineUtil.WaitForSeconds(0.1f);
        }

        if(callback != null) {
            callback();
        }
    }

    /// <summary>
    /// The overlay is toggled only when its state differs. Blocking input arms a five-second
    /// countdown that Update uses to unblock, and unblocking clears it.
    /// </summary>
    void SetIgnoreInput(bool shouldIgnoreInput)
    {
        if (objectInputblockOverlay != null && objectInputblockOverlay.activeSelf != shouldIgnoreInput)
        {
            objectInputblockOverlay.SetActive(shouldIgnoreInput);
        }
        currentCooldownIgnoreInput = shouldIgnoreInput ? COOLDOWN_IGNORE_INPUT : 0;
        ignoreButtons = shouldIgnoreInput;
    }

    private float currentCooldownIgnoreInput = 0;
    private const float COOLDOWN_IGNORE_INPUT = 5f;

    /// <summary>
    /// Uses unscaled time so the timeout still expires when the time scale is 0. For example, at 60
    /// fps about 300 frames after SetIgnoreInput(true) the overlay is removed.
    /// </summary>
    void Update()
    {
        if (ignoreButtons)
        {
            if (currentCooldownIgnoreInput > 0) {
                currentCooldownIgnoreInput -= Time.unscaledDeltaTime;
            } else {
                SetIgnoreInput(false); // To allow the user to click buttons again incase something goes wrong.
            }
        }
    }

    /// <summary>
    /// Success callback of matchmaking: inserts the selected daily challenge track, then opens ride
    /// selection in daily challenge mode.
    /// </summary>
    void StartDailyChallengeRace() {
        SetIgnoreInput(false);
        DailyChallengeController.InsertEndlessTrackForSelectedDailyChallengeRace();
        packContentsDisplay.isVisible.value = false;
        selectionViewController.SetSelection(LevelSelectionType.DailyChallenge, SelectionType.Ride);
        NavigationController.PushViewController(selectionViewController);
    }

    /// <summary>
    /// Closes the loading popup only when some popup is showing, then shows the generic error.
    /// </summary>
    void ShowErrorPopup() {
        SetIgnoreInput(false);

        if (PopupUtil.IsShowingAnyPopup) {
            PopupUtil.Close("multiplayer_loading_match_list");
        }

        PopupUtil.Show("error_generic");
    }

    /// <summary>
    /// Blocks input and shows a loading popup during the version check. A valid version initialises
    /// the mode and then searches for a match, starting the race on success and unblocking on the
    /// other callback; initialisation failure and check errors go to ShowErrorPopup; an outdated
    /// version unblocks and offers the update popup.
    /// </summary>
    void InitializeAndStartDailyChallenge() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            PopupUtil.Show("error_nointernet");
            return;
        }

        SetIgnoreInput(true);
        PopupUtil.Show("multiplayer_loading_match_list");

        DailyChallengeController.HasValidGameversionForTrackpieces((validVersion, hasError) => {
            if(validVersion == true) {

                PopupUtil.Close("multiplayer_loading_match_list");
                DailyChallengeController.InitializeDailyChallengeMode(() => {
                    DailyChallengeController.StartMatchmakingSearch(StartDailyChallengeRace, ()=>{
                        SetIgnoreInput(false);
                    });
                }, ShowErrorPopup);
            } else if (hasError == true) {
                ShowErrorPopup();
            } else {
                PopupUtil.Close("multiplayer_loading_match_list");
                SetIgnoreInput(false);
                DailyChallengeController.StopGetScoreRoutine();
                PopupUtil.Show("PopupAppUpdate", () => {
                    RateAppView.OpenAppStore();
                });
            }
        });
    }

    /// <summary>
    /// Unlike the other handlers this one is gated by tutorial and transition state rather than
    /// ignoreButtons, and it asks the store to open on section 0.
    /// </summary>
    public void OnShopButtonClick()
    {
        if (Tutorial.IsActive)
            return;
        if (NavigationController.IsInTransition)
            return;

        //No diamond pack transition on click Store
        packContentsDisplay.isVisible.value = false;

        UREvents.TrackClickedMainMenuButton("Store");

        storeViewController.SetAutoNavigateTo(0);

        NavigationController.PushViewController(storeViewController);
    }

    public void OnRideSelectButtonClick()
    {
        if (ignoreButtons) return;

        packContentsDisplay.isVisible.value = false;

        UREvents.TrackClickedMainMenuButton("Ride Select");

        selectionViewController.SetSelection(LevelSelectionType.None, SelectionType.Ride);
        NavigationController.PushViewController(selectionViewController);
    }

    /// <summary>
    /// The pack display is hidden while the popup is open; the popup's callback refreshes buttons
    /// and shows the display again.
    /// </summary>
    public void OnVIPButtonClick()
    {
        if (ignoreButtons) return;

        UREvents.TrackClickedMainMenuButton("VIP");

        PopupUtil.Show("PopupVIPSubscription", ()=>
        {
            UpdateUserValues();

            packContentsDisplay.isVisible.value = true;
        });
        packContentsDisplay.isVisible.value = false;
    }

    public void OnPlayButtonClick()
    {
        if (ignoreButtons) return;

        UREvents.TrackClickedMainMenuButton("Play");

        NavigationController.PushViewController(levelSelectionViewController);
    }

    public void OnOpenLevelCreatorButtonClick()
    {
        if (ignoreButtons) return;

        UREvents.TrackClickedMainMenuButton("Level Editor");

        NavigationController.PushViewController(levelCreatorCreateViewController);
        packContentsDisplay.isVisible.value = false;
    }

    public void OnDailyChallengeModeButtonClick() {
        if(ignoreButtons) return;
        if(dailyChallengeViewController == null) return;

        UREvents.TrackClickedMainMenuButton("Daily Challenge");

        InitializeAndStartDailyChallenge();
    }

    public void OnDailyChallengeLeaderboardButtonClick() {
        if(ignoreButtons) return;

        if(dailyChallengeViewController == null) return;

        UREvents.TrackClickedMainMenuButton("Daily Challenge Leaderboard");

        NavigationController.PushViewController(dailyChallengeViewController);
        packContentsDisplay.isVisible.value = false;
    }

    public void OnSettingsButtonClick()
    {
        if (ignoreButtons) return;

        UREvents.TrackClickedMainMenuButton("Settings");

        NavigationController.PushViewController(settingsViewController);
        packContentsDisplay.isVisible.value = false;
    }

    /// <summary>
    /// Does nothing on Android USA builds. The achievements UI opens after authentication and the
    /// achievement reload whatever their success flags; if a callback never arrives, Update's
    /// timeout releases input.
    /// </summary>
    public void OnSocialButtonClick()
    {
        if (ignoreButtons) return;

        if (Constants.OPERATING_TYPE == OperatingType.Android && Constants.GAME_TYPE == GameType.USA) return;

        UREvents.TrackClickedMainMenuButton("Social");

        SetIgnoreInput(true);

        if (!UnityEngine.Social.localUser.authenticated){
            Singleton<SocialAuth>.Instance.Authenticate(true, (bool authSuccess) => {
                //reload achievements
                Singleton<SocialAchievements>.Instance.LoadAchievements((bool loadSuccess)=>{
                    UnityEngine.Social.ShowAchievementsUI();

                    SetIgnoreInput(false);
                });
            });
        }
        else
        {
            UnityEngine.Social.ShowAchievementsUI();

            SetIgnoreInput(false);
        }
    }

    public void OnMissionsButtonClick()
    {
        if (ignoreButtons || dailyquestViewController == null) return;

        UREvents.TrackClickedMainMenuButton("Missions");

        NavigationController.PushViewController(dailyquestViewController);
        packContentsDisplay.isVisible.value = false;
    }

    /// <summary>
    /// Regaining focus releases input and re-runs the daily login check outside transitions, so a
    /// day that rolls over while the app was in the background still grants the bonus.
    /// </summary>
    void OnApplicationFocus(bool isFocused)
    {
        if (isFocused)
        {
            SetIgnoreInput(false);
            if (!IsInTransition)
            {
                CheckDailyLogin();
            }

            UpdateVIPButtonVisibility();

            if (PlayerData.cachedAmountTapjoyDiamondsToReward > 0) {
                Singleton<TapjoyWrapper>.Instance.AddCachedTapjoyDiamondsToUphillRush();
            }
        }
    }

    /// <summary>
    /// On Android, Back on the main menu quits the application; elsewhere it uses the base
    /// behaviour.
    /// </summary>
    public override void Back()
    {
        if (ignoreButtons) return;
        if (Tutorial.IsActive)
            return;

        if ( Constants.OPERATING_TYPE == OperatingType.Android)
            Application.Quit();
        else
            base.Back();
    }

    /// <summary>
    /// Ad callbacks are registered only when the remote setting enables the watch button; OnDisable
    /// unregisters them in both cases.
    /// </summary>
    void OnEnable()
    {

        // Check for if the "watch video to earn" button should be enabled
        shouldShowWatchAdButton = RemoteSettingsUtil.ShouldEnableWatchAdForDiamonds;
        if (shouldShowWatchAdButton == true) {
            SpilAds.RegisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);
        }
    }

    void OnDisable()
    {
        SpilAds.UnregisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);
    }

    /// <summary>
    /// Shows a rewarded ad after logging the placement to both analytics services; the outcome
    /// arrives in OnWatchedVideoAd.
    /// </summary>
    public void OnWatchVideoButtonClick()
    {
        if (ignoreButtons) return;

        UREvents.TrackClickedMainMenuButton("Watch Video");

        FabricEvents.LogShowVideoAdEvent("Diamonds Button ( Main Menu Screen )");
        UREvents.TrackShowVideoAdEvent("Diamonds Button ( Main Menu Screen )");
        SpilAds.ShowRewardedAd(OnWatchedVideoAd);
    }

    /// <summary>
    /// The button is shown only when the SDK reports an ad, the remote setting is on and the game
    /// controller allows reward ads.
    /// </summary>
    private void UpdateAdAvailability(bool available)
    {
        Debug.Log("UpdateAdAvailability called. shouldShowWatchAdButton = " + shouldShowWatchAdButton);

        if (shouldShowWatchAdButton == false) {
            available = false;
        }

        if (GameController.ShouldShowRewardAds == false) {
            available = false;
        }

        if (buttonWatchToEarn != null)
        {
            buttonWatchToEarn.SetActive(available);
        }
    }

    /// <summary>
    /// A finished ad grants the reward doubler reward under the main menu placement; input is
    /// released whether or not it succeeded.
    /// </summary>
    private void OnWatchedVideoAd(bool success)
    {
        if (success == true) {
            SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.RewardDoubler, placement: "ad_watchToEarn_MainMenu");
        }
        SetIgnoreInput(false);
    }

    private void OnRewardVideoAvailable()
    {
        UpdateAdAvailability(true);
    }

    private void OnRewardVideoNotAvailable()
    {
        UpdateAdAvailability(false);
    }
}
