/*
 * Drives the game-over screen shown when the player is out of lives. When it appears it works out
 * the diamond cost of restarting from a checkpoint, then shows or hides buttons and texts for the
 * game mode, checkpoint state and rewarded-ad availability. Rewarded-ad callbacks registered in
 * OnEnable feed the IsAdAvailable setter, which re-toggles the ad and diamond buttons when
 * availability changes. Click handlers check isShowing, then restart through RestartLevel, charge
 * diamonds, show an ad, or leave for the main menu or level editor. In daily score challenge mode,
 * clicks and score submission also send analytics chosen by gameoverReason, which
 * SetGameOverReason must set before the view appears for the checkpoint panel to reflect it.
 */
using UnityEngine;
using UnityEngine.UI;
using TSGUI;
using System;
using System.Collections;

public sealed class GameOverNoLivesViewController : TSViewController
{
    PlayerData PlayerData
    {
        get
        {
            return GameController.PlayerData;
        }
    }

    ParsedDataSheet DataSheet
    {
        get
        {
            return GameController.DataSheet;
        }
    }

    /// <summary>
    /// Every helper property resolves through the GameController singleton on each read, so nothing
    /// is cached here.
    /// </summary>
    GameController GameController
    {
        get
        {
            return Singleton<GameController>.Instance;
        }
    }

    DailyChallengeController DailyChallengeController
    {
        get
        {
            return Singleton<DailyChallengeController>.Instance;
        }
    }

    [Header("Texts")]
    [SerializeField]
    Text restartCheckpointDiamondsCostText;
    [SerializeField]
    Text playerDiamondsAmountText;
    [SerializeField]
    Text restartFromLastCheckpoint;
    [SerializeField]
    Text restartFromNextCheckpoint;

    [Header("Gameobjects")]
    [SerializeField]
    GameObject checkpointRestartParentObj;
    [SerializeField]
    GameObject diamondIcon;

    [Header("Buttons")]
    [SerializeField]
    Button adRestartToCheckpointButton;
    [SerializeField]
    Button diamondRestartToCheckpointButton;
    [SerializeField]
    Button menuButton;
    [SerializeField]
    Button backButton;
    [SerializeField]
    Button nextButton;
    [SerializeField]
    Button retryButtonLeftSide;
    [SerializeField]
    Button retryAdButtonLeft;
    [SerializeField]
    Button retryButtonRightSide;

    [Header("Challenge")]
    [SerializeField]
    ChallengeScoreView challengeScoreView;

    [Header("External elements")]
    [SerializeField]
    private IAPInstantBuyCurrencyPopupView instantBuyCurrencyPopup;
    [SerializeField]
    private PowerupViewController powerupViewController;
    [SerializeField]
    private SuperPrizeViewController superPrizeView;

    /// <summary>
    /// Backing field that stays false until a rewarded-ad callback reports an ad.
    /// </summary>
    private bool isAdAvailable;
    bool IsAdAvailable
    {
        get
        {
            return isAdAvailable;
        }
        set
        {
            // Returns on an unchanged value, so repeated callbacks do not re-toggle buttons;
            // UpdateVisuals sets the same buttons itself for the state at appearance.
            if (isAdAvailable == value)
                return;

            isAdAvailable = value;
            // The left retry-by-ad button is shown only in daily score challenge mode when no free
            // retry is available; retryForFree is the value last computed by UpdateVisuals.
            bool showLeftSideRetryAd = IsAdAvailable && !retryForFree && GameController.GameMode == GameMode.DailyScoreChallenge;
            // The checkpoint ad is offered only once free checkpoint restarts are used up: with a
            // setting of 2 and RetriesFromCheckpoint at 2, 2 > 2 is false so the ad shows; at 1
            // retry it does not.
            bool showCheckpointRestartAd = IsAdAvailable && !(DataSheet.Settings.GetInt("free_restarts_from_checkpoint_per_race") > LevelManager.Instance.RetriesFromCheckpoint);
            if (retryAdButtonLeft != null)
            {
                retryAdButtonLeft.gameObject.SetActive(showLeftSideRetryAd);
            }

            if (adRestartToCheckpointButton != null)
            {
                // The ad and diamond buttons are shown as exclusive alternatives, and the diamond
                // button also covers the zero-cost case, where it acts as a free restart.
                adRestartToCheckpointButton.gameObject.SetActive(showCheckpointRestartAd && restartToCheckpointDiamondsCost > 0);
                diamondRestartToCheckpointButton.gameObject.SetActive(!(showCheckpointRestartAd && restartToCheckpointDiamondsCost > 0));
            }
        }
    }

    private bool isShowing;
    /// <summary>
    /// Starts at 1 until ViewWillAppear recomputes it; 0 means the checkpoint restart is free.
    /// </summary>
    private int restartToCheckpointDiamondsCost = 1;
    private GameOverReason gameoverReason;
    /// <summary>
    /// The -1 starting value makes the first UpdateVisuals write both texts; later calls write only
    /// when the value changed.
    /// </summary>
    private int lastSetCheckpointDiamondsCost = -1;
    private int lastSetPlayerDiamondsAmount = -1;
    private bool retryForFree;
    /// <summary>
    /// Cleared after Back has sent the player to the main menu once, or by OnGoBackToLevelEditor;
    /// once false, Back falls through to base navigation.
    /// </summary>
    private bool backNeedsToGoToMainMenu = true;

    private void OnRewardVideoAvailable()
    {
        IsAdAvailable = true;
    }

    private void OnRewardVideoNotAvailable()
    {
        IsAdAvailable = false;
    }

    void OnEnable()
    {
        // Callbacks are registered only when reward ads are enabled, while OnDisable unregisters
        // them either way.
        if (GameController.ShouldShowRewardAds)
        {
            SpilAds.RegisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);
        }
    }

    void OnDisable()
    {
        SpilAds.UnregisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        // Normal mode of the USA game type always gets a free checkpoint restart.
        if (Constants.GAME_TYPE == GameType.USA && GameController.GameMode == GameMode.Normal)
        {
            restartToCheckpointDiamondsCost = 0;
        }
        else
        {
            // Free while under the quota: with a setting of 1, RetriesFromCheckpoint 0 gives 0 < 1
            // and a cost of 0; at 1 the settings cost applies. An active tutorial also makes it
            // free.
            bool TrialfreeRestart = LevelManager.Instance.RetriesFromCheckpoint < DataSheet.Settings.GetInt("free_restarts_from_checkpoint_per_race");
            restartToCheckpointDiamondsCost = !Tutorial.IsActive && !TrialfreeRestart ? DataSheet.Settings.GetInt("restart_from_checkpoint_diamonds_cost") : 0;
        }

        // Set before UpdateVisuals; the click handlers ignore input while it is false.
        isShowing = true;
        UpdateVisuals();
    }

    void UpdateVisuals()
    {
        bool isUser = GameController.GameMode == GameMode.UserCreated;
        bool isDailyChallenge = GameController.GameMode == GameMode.DailyScoreChallenge;
        bool isNormal = GameController.GameMode == GameMode.Normal;
        // A loaded level editor scene marks a playtest of a user-created level.
        bool fromLevelEditor = TSSceneManager.HasSceneLoaded("LevelEditor");

        if (menuButton != null)
        {
            // The menu button is hidden in daily challenges, during the tutorial and in editor
            // playtests; the back button is shown only in those playtests.
            menuButton.gameObject.SetActive(!isDailyChallenge && (!isUser || !fromLevelEditor) && !Tutorial.IsActive);
        }

        if (backButton != null)
        {
            backButton.gameObject.SetActive(isUser && fromLevelEditor);
        }

        // The checkpoint panel needs a reached checkpoint and a level that is not user-created; in
        // daily challenges it is also hidden when time ran out.
        bool showRestartFromLastCheckpoint = !String.IsNullOrEmpty(LevelManager.Instance.currentCheckpointIdentifier) && !isUser;
        bool checkpointRestartParentobjIsActive = (isNormal || (gameoverReason != GameOverReason.TimeUp && isDailyChallenge)) && showRestartFromLastCheckpoint;

        if (checkpointRestartParentObj != null)
            checkpointRestartParentObj.SetActive(checkpointRestartParentobjIsActive);

        // Update all visual states
        if (isNormal && LevelManager.Instance.needToSkipCheckpoint && TrackManager.Instance.GetNextCheckPointIdentifier(LevelManager.Instance.currentCheckpointIdentifier) != LevelManager.Instance.currentCheckpointIdentifier)
        {
            // This branch offers restarting from the next checkpoint, taken only in normal mode
            // when the level manager asks to skip and the track has a different next checkpoint;
            // here the ad button ignores the cost.
            restartFromNextCheckpoint.gameObject.SetActive(true);
            restartFromLastCheckpoint.gameObject.SetActive(false);
            adRestartToCheckpointButton.gameObject.SetActive(IsAdAvailable);
            diamondRestartToCheckpointButton.gameObject.SetActive(!IsAdAvailable);

            string nextCheckpoint = TrackManager.Instance.GetNextCheckPointIdentifier(LevelManager.Instance.currentCheckpointIdentifier);
            // Stored so RestartLevel can skip to this checkpoint later.
            LevelManager.Instance.nextCheckpointIdentifier = nextCheckpoint;
        }
        else
        {
            restartFromLastCheckpoint.gameObject.SetActive(true);
            restartFromNextCheckpoint.gameObject.SetActive(false);
            // Same split as the IsAdAvailable setter: the ad is offered only for a paid restart.
            adRestartToCheckpointButton.gameObject.SetActive(IsAdAvailable && restartToCheckpointDiamondsCost > 0);
            diamondRestartToCheckpointButton.gameObject.SetActive(!IsAdAvailable || restartToCheckpointDiamondsCost == 0);
        }

        if (nextButton != null)
        {
            nextButton.gameObject.SetActive(isDailyChallenge);
        }

        // Check if retry should be enabled for free
        bool retryFromBeginningForFree = DataSheet.Settings.GetInt("free_full_restarts_per_race") > LevelManager.Instance.RetriesFromStart;
        // Retry is free while full restarts remain, e.g. a setting of 1 with RetriesFromStart 0,
        // or when settings grant daily-challenge retries for free; the IsAdAvailable setter reads
        // this field later.
        retryForFree = retryFromBeginningForFree || DataSheet.Settings.GetBool("dailychallenge_retry_for_free");

        // DailyChallenge mode
        if (retryButtonLeftSide != null)
        {
            retryButtonLeftSide.gameObject.SetActive(retryForFree && isDailyChallenge);
        }

        if (retryButtonRightSide != null)
        {
            retryButtonRightSide.gameObject.SetActive(!isDailyChallenge);
        }

        if (retryAdButtonLeft != null)
        {
            // Shown as the IsAdAvailable setter shows it, for an ad already reported available
            // before the view appeared; the setter acts only when availability changes value.
            retryAdButtonLeft.gameObject.SetActive(IsAdAvailable && !retryForFree && isDailyChallenge);
        }

        // A cost of 0 or less shows the localized OK label instead of a number and hides the
        // diamond icon.
        if (restartCheckpointDiamondsCostText != null && lastSetCheckpointDiamondsCost != restartToCheckpointDiamondsCost)
        {
            restartCheckpointDiamondsCostText.text = restartToCheckpointDiamondsCost <= 0 ? TSLocalization.GetTranslation("common_ok_btn", true) : restartToCheckpointDiamondsCost.ToString();
            if (diamondIcon != null) diamondIcon.SetActive(restartToCheckpointDiamondsCost > 0);
            lastSetCheckpointDiamondsCost = restartToCheckpointDiamondsCost;
        }

        if (playerDiamondsAmountText != null)
        {
            // The diamond amount is cast to int before comparing with the last shown value.
            int newPlayerDiamondCount = (int)PlayerData.Currencies.currencyData.diamondAmount;
            if (lastSetPlayerDiamondsAmount != newPlayerDiamondCount)
            {
                playerDiamondsAmountText.text = newPlayerDiamondCount.ToString();
                lastSetPlayerDiamondsAmount = newPlayerDiamondCount;
            }
        }
    }

    void OnApplicationFocus(bool isFocused)
    {
        // It's important that we don't set IsAdAvailable to false in OnApplicationFocus if it shouldn't be false
        // because the callback OnRewardVideoNotAvailable might not be called when we're also viewing the Cover Screen
        if (IsAdAvailable || !GameController.ShouldShowRewardAds)
        {
            return;
        }

        // Only regaining focus while no ad is known to be available starts the coroutine.
        if (isFocused)
        {
            StartCoroutine(ReFocusAdAvailable());
        }
    }

    /// <summary>
    /// The coroutine ends at once without changing any state.
    /// </summary>
    IEnumerator ReFocusAdAvailable()
    {
        yield break;
    }

    public override void ViewWillDisappear(bool animated)
    {
        // Cleared before the base call so clicks during the disappearing transition are ignored.
        isShowing = false;
        base.ViewWillDisappear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        UREvents.SetCurrentScreen("Game Over ( No Lives )");
    }

    /// <summary>
    /// Stores the reason read by UpdateVisuals and by the analytics helpers.
    /// </summary>
    public void SetGameOverReason(GameOverReason reason)
    {
        gameoverReason = reason;
    }

    void RestartLevel(bool restartFromBeginning, bool showPowerupScreen = true)
    {
        // A full restart clears the checkpoint by setting a null identifier; a checkpoint restart
        // in normal mode with the skip flag moves to the identifier stored by UpdateVisuals;
        // otherwise the current checkpoint is kept.
        if (restartFromBeginning)
        {
            LevelManager.Instance.SetCheckPoint(null, new Vector3(), new Quaternion());
        }
        else if (GameController.GameMode == GameMode.Normal && LevelManager.Instance.needToSkipCheckpoint)
        {
            LevelManager.Instance.SkipToCheckPoint(LevelManager.Instance.nextCheckpointIdentifier);
        }

        if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            if (restartFromBeginning)
            {
                HandleGameOverAnalyticsEvent(CLICK_DC_GAMEOVER.Retry);
            }
            else
            {
                HandleGameOverAnalyticsEvent(CLICK_DC_GAMEOVER.Checkpoint);
            }
        }

        // The game is reset before this view is popped off the navigation stack.
        LevelManager.Instance.ResetGame(restartFromBeginning, showPowerupScreen, false);
        NavigationController.PopViewController();
    }

    public void OnRetryUsingAdButtonClick()
    {
        // Only daily score challenge mode has an ad-paid full retry.
        if (GameController.GameMode != GameMode.DailyScoreChallenge)
        {
            Debug.LogError("Should not be able to get here");
            return;
        }

        FabricEvents.LogShowVideoAdEvent("Retry Daily Challenge Ingame");
        UREvents.TrackShowVideoAdEvent("Retry Daily Challenge Ingame");
        // The retry runs only if the ad reports success, and goes through OnRetryButtonClick,
        // whose isShowing check drops it if the view closed during the ad.
        SpilAds.ShowRewardedAd(succes => {
            if (succes)
            {
                OnRetryButtonClick();
            }
        });
    }

    public void OnRetryButtonClick()
    {
        if (!isShowing)
        {
            return;
        }

        RestartLevel(true);
    }

    public void OnRetryToCheckpointUsingAd()
    {
        if (!isShowing)
        {
            return;
        }

        // Attempt to show ad first
        SpilAds.ShowRewardedAd(shownAd =>
        {
            // The checkpoint restart happens only if the ad reports it was shown.
            if (shownAd)
            {
                RestartLevel(false);
            }
        });
    }

    public void OnRetryToCheckpointUsingDiamonds()
    {
        if (!isShowing)
        {
            return;
        }

        string sourceContext = "Retry Game From Last Checkpoint";
        string levelLength = "Game Over Out of Lives";

        // Passing the negative cost deducts diamonds; a false result opens the buy popup for the
        // needed amount and ends the handler, so the player must press again after buying.
        bool hostHasAddedDiamonds = PlayerData.Currencies.AddDiamonds(-restartToCheckpointDiamondsCost, sourceContext, levelLength, string.Empty, true, true);
        if (!hostHasAddedDiamonds)
        {
            if (instantBuyCurrencyPopup != null)
            {
                instantBuyCurrencyPopup.ShowBuyDiamondsPopup(restartToCheckpointDiamondsCost, null);
            }
            return;
        }
        // The wallet event is sent only after a successful charge.
        SpilWalletUtil.SendWalletEvent(sourceContext);
        // During the tutorial the restart skips the powerup screen.
        if (Tutorial.IsActive)
        {
            RestartLevel(false, false);
        }
        else
        {
            RestartLevel(false);
        }
    }

    /// <summary>
    /// Records Store as the navigation target in player data, then loads the main menu scene.
    /// </summary>
    private void OnPopupToStore()
    {
        PlayerData.navigateToToken = NavigateToType.Store;
        Singleton<GameController>.Instance.LoadMainMenuScene(false, true);
    }

    public void OnMenuButtonClick()
    {
        if (!isShowing)
        {
            return;
        }

        // The character and ride are restored before leaving the game for the main menu.
        LevelManager.Instance.RestoreCharacterAndRide();
        Singleton<GameController>.Instance.NavigateToMainMenuFromGame();
    }

    public void OnSuperPrizeButtonClick()
    {
        if (Tutorial.IsActive)
            return;

        // Ignored during a navigation transition or when no prize view is assigned.
        if (NavigationController == null || NavigationController.IsInTransition || superPrizeView == null)
        {
            return;
        }

        superPrizeView.Prepare("Game Over ( No Lives )");
        NavigationController.PushViewController(superPrizeView);
    }

    /// <summary>
    /// In daily challenges Back submits the score and leaves; otherwise the first Back goes to the
    /// menu, but during the tutorial it retries without clearing the flag, so every tutorial Back
    /// retries; after that it uses base navigation.
    /// </summary>
    public override void Back()
    {
        if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            OnNextButtonClick();
        }
        else if (backNeedsToGoToMainMenu)
        {
            if (Tutorial.IsActive)
            {
                OnRetryButtonClick();
            }
            else
            {
                OnMenuButtonClick();
                backNeedsToGoToMainMenu = false;
            }
        }
        else
        {
            base.Back();
        }
    }

    /// <summary>
    /// Clearing the flag first makes Back use base navigation instead of the menu, before the level
    /// manager, if present, returns to the level editor.
    /// </summary>
    public void OnGoBackToLevelEditor()
    {
        backNeedsToGoToMainMenu = false;
        Back();
        if (LevelManager.Exists)
            LevelManager.Instance.GoToLevelEditor();
    }

    public void OnNextButtonClick()
    {
        if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            // Analytics are sent before the score is submitted and the game leaves for the main
            // menu.
            HandleGameOverAnalyticsEvent(CLICK_DC_GAMEOVER.End);
            HandleSubmitScoreAnalyticsEvent();
            DailyChallengeController.SubmitLeaderboardScore(LevelManager.Instance.CurrentTrialScore);
            GameController.NavigateToMainMenuFromGame();
        }
        else
        {
            Debug.LogError("Should not be able to get this call. Check references in Game Over prefab");
        }
    }

    private void HandleSubmitScoreAnalyticsEvent()
    {
        if (GameController.GameMode != GameMode.DailyScoreChallenge)
            return;
        DC_SUBMITSCORE_STATUS status = DC_SUBMITSCORE_STATUS.None;
        // Time running out maps to Timeout, no reached checkpoint to Fail, and anything else to
        // CheckpointFail.
        if (gameoverReason == GameOverReason.TimeUp)
            status = DC_SUBMITSCORE_STATUS.Timeout;
        else if (String.IsNullOrEmpty(LevelManager.Instance.currentCheckpointIdentifier))
            status = DC_SUBMITSCORE_STATUS.Fail;
        else
            status = DC_SUBMITSCORE_STATUS.CheckpointFail;

        UREvents.TrackDCSubmitScoreState(status);
    }

    private void HandleGameOverAnalyticsEvent(CLICK_DC_GAMEOVER gameOverClickReason)
    {
        // Accepts both daily modes, then uses the same three-way split as the submit-score status
        // to pick the tracking call.
        if (GameController.GameMode != GameMode.DailyScoreChallenge && GameController.GameMode != GameMode.DailyChallenge)
            return;

        if (gameoverReason == GameOverReason.TimeUp)
        {
            UREvents.TrackDCFailTimeoutClick(gameOverClickReason);
        }
        else if (String.IsNullOrEmpty(LevelManager.Instance.currentCheckpointIdentifier))
        {
            UREvents.TrackDCFailNoCheckpointClick(gameOverClickReason);
        }
        else
        {
            UREvents.TrackDCFailAfterCheckpointClick(gameOverClickReason);
        }
    }
}
