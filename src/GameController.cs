/*
 * Runs game-wide setup and navigation from one singleton object. Awake loads the local data sheet,
 * and its callback creates the quest manager, applies the ad switches, loads local player data and
 * asks whether a newer online sheet exists. When player data finishes loading, the game-version
 * check, daily quest renewal and free-turbo grant run in that order. The class also counts play
 * time between focus events and schedules quest notifications on focus and quit. It decides which
 * ads may show, sets GameMode and the navigation tokens in PlayerData that the menu reads,
 * switches scenes, pauses through the time scale, and saves player data locally with an optional
 * online sync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Core;
using End;
using Facebook.Unity;
using GooglePlayGames.BasicApi.SavedGame;
using Spil.Events;
using Spil.Requests;
using TSSGUI;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class GameController : Singleton<GameController>
{
    public static ParsedDataSheet DataSheet { get { return DataManager.DataSheet; } }
    public static PlayerData PlayerData { get { return DataManager.PlayerData; } }
    public static RewardManager Rewards { get { return SingleSceneSingleton<RewardManager>.Instance; } }
    /// <summary>
    /// Reads the instance field, so it stays null until the data-sheet callback in Awake or a
    /// player-data update creates the manager; callers such as RenewDailyQuestsOnANewDay check for
    /// null first.
    /// </summary>
    public static URQuestManager QuestManager { get { return Singleton<GameController>.Instance.questManager; } }
    /// <summary>
    /// Update folds elapsed real time into the total play time once this many seconds have passed
    /// since focusStartTime. StorePlayTime then restarts the interval, so the total grows in chunks
    /// of about ten seconds.
    /// </summary>
    private const float PLAYTIME_SAVE_COOLDOWN_SECONDS = 10f;

    private Tutorial Tutorial { get { return Tutorial.Instance; } }
    private DataManager DataManager { get { return DataManager.Instance; } }
    private DailyChallengeController DailyChallengeController { get { return DailyChallengeController.Instance; } }

    /// <summary>
    /// Only gates the Debug.Log calls in this class; no game logic reads it.
    /// </summary>
    public static bool debugMessagesActive;

    public const ControlType CurrentControlType = ControlType.Touch;
    public GameMode GameMode;

    private URQuestManager questManager;
    /// <summary>
    /// Once PlayerHasRacedEnoughToShowAds sets this to true, nothing here sets it back, so a later
    /// rise in the remote race threshold does not hide ads again.
    /// </summary>
    private bool playerHasRacedEnoughLevelsToShowAds;

    /// <summary>
    /// Track list handed in by SetEndlessTrackData. It is used once: GetTracksForTimeTrial and
    /// GetTracksForEndless clear it after reading, so the next game gets random tracks unless new
    /// data is set.
    /// </summary>
    private string[] downloadedEndlessTrackData;

    /// <summary>
    /// These are static, so the seed is taken once per process and survives any new instance of
    /// this controller.
    /// </summary>
    private static bool didCacheRandomSeed = false;
    private static int cachedRandomSeed = -1;
    /// <summary>
    /// Filled only by OnRemoteSettingsUpdate, which keeps the current value when the key is
    /// missing, so until a remote value arrives it holds the int default of 0.
    /// </summary>
    private int nrOfRacesNeededToEnableAds;
    /// <summary>
    /// Real-time moment at which the current play-time interval began; focus gain, resume and
    /// StorePlayTime each reset it.
    /// </summary>
    private float focusStartTime;

    /// <summary>
    /// Last unlocked level already compared against the popup threshold; -1 makes the first read of
    /// MayShowPromosOrPopups always run the comparison.
    /// </summary>
    private int lastCheckedLevelIndex = -1;

    /// <summary>
    /// SystemInfo.systemMemorySize is in megabytes, so any device with 2048 MB or less counts as
    /// low end; for example 2048 gives true and 3072 gives false.
    /// </summary>
    public static bool IsLowEndDevice
    {
        get
        {
            int memorySize = SystemInfo.systemMemorySize;
            if (debugMessagesActive)
            {
                Debug.Log(">> memsize = " + memorySize);
            }

            if (memorySize <= 2048)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// CanShowPopups is a one-way flag: once it is set here it is never cleared, and after that
    /// only the tutorial can block popups. The unlock check reruns only when the last unlocked
    /// level changes, which avoids a settings lookup on every read.
    /// </summary>
    public bool MayShowPromosOrPopups
    {
        get
        {
            if (PlayerData == null)
            {
                return false;
            }

            if (!PlayerData.CanShowPopups)
            {
                int lastUnlockedLevel = PlayerData.LevelScores.GetLastUnlockedLevelBasedOnPlayerLevelAndScores();
                if (lastCheckedLevelIndex != lastUnlockedLevel)
                {
                    lastCheckedLevelIndex = lastUnlockedLevel;
                    int popupsUnlockLevel = DataSheet.Settings.GetInt("popups_unlock_on_level_complete");
                    // An int.MinValue result from GetInt falls back to level 4. For example, a
                    // last unlocked level of 5 gives 5 >= 4, so popups become allowed.
                    if (popupsUnlockLevel == int.MinValue)
                    {
                        popupsUnlockLevel = 4;
                    }

                    if (lastUnlockedLevel >= popupsUnlockLevel)
                    {
                        PlayerData.CanShowPopups = true;
                    }
                }
            }

            // Popups stay blocked during the tutorial even after the flag has been set.
            return PlayerData.CanShowPopups && !Tutorial.IsActive;
        }
    }

    /// <summary>
    /// Sets global engine options first. The local data sheet loads through a callback, and player
    /// data is requested only inside it, so sheet settings such as the ad switches are in place
    /// before player data arrives. The notification cancel and seed reset below do not wait for
    /// that callback.
    /// </summary>
    void Awake()
    {
        GooglePlayGames.OurUtils.Logger.WarningLogEnabled = false;
        Application.targetFrameRate = 60;
        Shader.globalMaximumLOD = 100;

        DataManager.Instance.LoadLocalDataSheet((bool succes) => {
            if (debugMessagesActive && succes)
            {
                Debug.Log("local datasheet is loaded");
            }

            // OnPlayerDataGotUpdated may already have created the manager, so one is created here
            // only when it is missing, which keeps any loaded quest state.
            if (QuestManager == null)
            {
                questManager = new URQuestManager();
            }

            SpilAds.SetBannerAdsEnabled(DataSheet.Settings.GetBool("ads_banner_enabled"));
            SpilAds.SetInterstitialAdsEnabled(DataSheet.Settings.GetBool("ads_interstitial_enabled"));

            DataManager.Instance.LoadLocalPlayerData(OnLocalPlayerDataLoaded);
            // Runs after the local sheet has loaded, because the online comparison reads the local
            // versionNumber and identifier.
            UpdateDataSheetIfOutOfDate();
        });

        FreeRideNotificationHandler.CancelScheduledNotifications();
        // On the first call this fixes the process-wide seed; later calls reseed with the same
        // value.
        ResetRandomSeed();
    }

    void Start()
    {
        // These subscriptions are made in Start and are never removed in this class.
        onSkinShouldReload += OnSkinShouldReload;

        DataManager.OnUpdatedPlayerData += OnPlayerDataGotUpdated;

        RemoteSettings.Updated += OnRemoteSettingsUpdate;
        // Called once directly so the current remote values, or the field defaults, apply without
        // waiting for the Updated event.
        OnRemoteSettingsUpdate();
    }

    void Update()
    {
        SpilWalletUtil.LogQueues();

        // Uses unscaled time, so shader animation keeps moving while PauseGame holds timeScale at
        // 0. Each component is a different rate; at 10 seconds the vector is (0.5, 10, 20, 30).
        Shader.SetGlobalVector(UphillRushHash.SHADER_REALTIME,
            new Vector4(0.05f, 1f, 2f, 3f) * Time.unscaledTime);

        // Play time is not counted until player data exists, because StorePlayTime writes into its
        // statistics.
        if (PlayerData == null)
        {
            return;
        }

        // For example, with focusStartTime at 100 the store happens on the first frame at or after
        // 110.
        if (Time.realtimeSinceStartup - focusStartTime >= PLAYTIME_SAVE_COOLDOWN_SECONDS)
        {
            StorePlayTime();
        }
    }

    /// <summary>
    /// Runs each time DataManager replaces player data, so quest state is reloaded from the saved
    /// data of the new PlayerData.
    /// </summary>
    void OnPlayerDataGotUpdated()
    {
        if (QuestManager == null)
        {
            questManager = new URQuestManager();
        }
        QuestManager.Load(PlayerData.QuestManagerSaveData);
    }

    /// <summary>
    /// Each lookup passes the current field as its default, so a key missing from remote settings
    /// leaves the earlier value in place.
    /// </summary>
    void OnRemoteSettingsUpdate()
    {
        nrOfRacesNeededToEnableAds = RemoteSettings.GetInt("NumberOfRacesUntilAdsAreEnabled", nrOfRacesNeededToEnableAds);
        iapPlayersAreAbleToSeeRewardAds = RemoteSettings.GetBool("IAPPlayersAreAbleToSeeRewardAds", iapPlayersAreAbleToSeeRewardAds);
        hoursUntilDailyQuestClaimYourRewardNotificationTriggers = RemoteSettings.GetInt("HoursUntilDailyQuestClaimYourRewardNotificationTriggers", hoursUntilDailyQuestClaimYourRewardNotificationTriggers);
    }

    /// <summary>
    /// Returns the label used for transition analytics. Both daily modes share one label, and any
    /// other mode, such as Bonus, yields an empty string.
    /// </summary>
    public string GetGameModeString()
    {
        string gameModeString = string.Empty;
        switch (GameMode)
        {
            case GameMode.Normal:
                gameModeString = "Normal";
                break;
            case GameMode.UserCreated:
                gameModeString = "User Created";
                break;
            case GameMode.DailyChallenge:
            case GameMode.DailyScoreChallenge:
                gameModeString = "Daily Challenge";
                break;
            default:
                break;
        }

        return gameModeString;
    }

    /// <summary>
    /// Adds the interval since focusStartTime and starts a new one. For example, focusStartTime 100
    /// and now 112 add 12 seconds and set focusStartTime to 112.
    /// </summary>
    private void StorePlayTime()
    {
        float secondsPlayed = Time.realtimeSinceStartup - focusStartTime;
        PlayerData.PlayerStatistics.totalPlayTime += secondsPlayed;
        focusStartTime = Time.realtimeSinceStartup;
    }

    void OnApplicationQuit()
    {
        ScheduleDailyQuestsNotifications();
    }

    /// <summary>
    /// Restarting the interval on focus gain keeps time spent unfocused out of the play-time total.
    /// Notifications are rescheduled at that point, and quest renewal is checked on every focus
    /// change.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            focusStartTime = Time.realtimeSinceStartup;
            ScheduleDailyQuestsNotifications();
        }

        // Runs for both gaining and losing focus; the method returns early while the quest manager
        // is still null.
        RenewDailyQuestsOnANewDay();
    }

    /// <summary>
    /// Resuming restarts the interval like a focus gain does. Pausing does not store the time that
    /// has built up so far.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            focusStartTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Renews quests only when the manager reports a new quest day, so repeated focus changes on
    /// the same day do nothing.
    /// </summary>
    void RenewDailyQuestsOnANewDay()
    {
        if (QuestManager == null)
        {
            return;
        }

        if (QuestManager.IsNewQuestDay())
        {
            QuestManager.SetNewDayValuesAndRenewQuests();
        }
    }

    /// <summary>
    /// Cancels any scheduled daily-quest notifications first, so calls on each focus gain and on
    /// quit replace earlier ones instead of stacking them.
    /// </summary>
    private void ScheduleDailyQuestsNotifications()
    {
        // The cancel happens even when daily quests are disabled, so turning them off also clears
        // notifications that were already scheduled.
        NotificationsHandler.CancelDailyQuestsNotifications();

        if (!URQuestManager.IsDailyQuestEnabled)
        {
            return;
        }

        if (RemoteSettingsUtil.ShouldScheduleNewQuestNotification)
        {
            NotificationsHandler.ScheduleDailyQuestNewQuestsAvailableNotification();
        }

        // The reward reminder is considered only while quests are finished but not yet claimed.
        if (QuestManager.HasUnclaimedQuests())
        {
            DateTime now = DateTime.UtcNow;
            DateTime tomorrow = DateTime.UtcNow.AddDays(1);

            // The reward reminder is only scheduled when now plus the configured hours still falls
            // before tomorrow's date, also on December 31. For example, with 6 hours at 10:00 UTC it
            // fires at 16:00 the same day and is scheduled; at 20:00 UTC it would land at 02:00 on
            // the next day and is skipped.
            bool notificationCrossesOverToNextDay = now.AddHours(hoursUntilDailyQuestClaimYourRewardNotificationTriggers).Date < tomorrow.Date;
            if (notificationCrossesOverToNextDay && RemoteSettingsUtil.ShouldScheduleQuestRewardNotification)
            {
                NotificationsHandler.ScheduleDailyQuestClaimYourRewardNotification(hoursUntilDailyQuestClaimYourRewardNotificationTriggers);
            }
        }
    }

    /// <summary>
    /// Starts a GET on the given sub-path and logs the response content when there is one; nothing
    /// else reads the result.
    /// </summary>
    public void TestServerCall(string subUrlPath)
    {
        StartCoroutine(ServerCallRoutine(subUrlPath));
    }

    private IEnumerator ServerCallRoutine(string subUrlPath)
    {
        // Polled once per frame until the request reports done; there is no timeout here.
        WebRequest<BoolResponse> request = new WebRequest<BoolResponse>(subUrlPath, HttpRequestMethod.GET, null, false, 0);
        while (!request.IsDone())
            yield return null;

        WebResponse<BoolResponse> response = request.GetResponse();

        if (response != null && response.content != null)
            Debug.Log(response.content);
        yield break;
    }

    /// <summary>
    /// Any difference between the stored version string and Application.version counts as a new
    /// version, including a first run with nothing stored and a move back to an older build.
    /// </summary>
    internal void CheckIfUserHasNewGameVersion()
    {
        PlayerData player = PlayerData;
        string storedVersion = player.starterPackGameVersion;

        if (storedVersion != Application.version)
        {
            // Store new game version
            player.starterPackGameVersion = Application.version;
            // The new version is stored before the reset handler runs, so a second call in the
            // same session finds a match and does nothing.
            OnUserHasNewGameVersion();
        }
    }

    bool iapPlayersAreAbleToSeeRewardAds = true;

    /// <summary>
    /// Reward ads are blocked for IAP buyers only when remote settings turn off
    /// iapPlayersAreAbleToSeeRewardAds. With no player data, only the tutorial check applies.
    /// </summary>
    public static bool ShouldShowRewardAds
    {
        get
        {
            // The remote default is true, so IAP buyers see reward ads unless remote settings say
            // otherwise.
            if (PlayerData != null && PlayerData.PurchasedAnyIAP && !Instance.iapPlayersAreAbleToSeeRewardAds)
            {
                return false;
            }

            if (Tutorial.IsActive)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Checks run in a fixed order (IAP purchase, tutorial, race count), and the first one that
    /// fails decides the result and the logged reason.
    /// </summary>
    public static bool ShouldShowInterstitials
    {
        get
        {
            // Any IAP purchase turns interstitials off for good, whatever the remote settings say.
            if (PlayerData.PurchasedAnyIAP)
            {
                if (debugMessagesActive)
                    Debug.Log("No interstitial will be shown because user has purchased an IAP!");
                return false;
            }

            if (Tutorial.IsActive)
            {
                if (debugMessagesActive)
                    Debug.Log("No interstitial will be shown because tutorial is active!");
                return false;
            }

            if (!PlayerHasRacedEnoughToShowAds())
            {
                if (debugMessagesActive)
                    Debug.Log("No interstitial will be shown because user hasn't raced enough races!");
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Unlike interstitials, banners do not depend on the race count, but a VIP subscription and
    /// the data-sheet switch both turn them off.
    /// </summary>
    public static bool ShouldShowBanners
    {
        get
        {
            if (Tutorial.IsActive)
            {
                if (debugMessagesActive)
                {
                    Debug.Log("Won't display banner because tutorial is active!");
                }
                return false;
            }

            if (PlayerData.PurchasedAnyIAP)
            {
                if (debugMessagesActive)
                {
                    Debug.Log("Won't show banners because the player has already made an IAP!");
                }
                return false;
            }

            if (PlayerData.HasVIPSubscription)
            {
                if (debugMessagesActive)
                {
                    Debug.Log("Won't show banners because the player has an active VIP Subscription");
                }
                return false;
            }

            if (!DataSheet.Settings.GetBool("ads_banner_enabled"))
            {
                if (debugMessagesActive)
                {
                    Debug.Log("Won't show banners because they are disabled in the datasheet!");
                }
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Uses a latch: while false, the result is recomputed on each call. For example, with a
    /// threshold of 3, two started races give false and a third gives true. From then on the cached
    /// true is returned without rereading the count.
    /// </summary>
    static bool PlayerHasRacedEnoughToShowAds()
    {
        if (Instance.playerHasRacedEnoughLevelsToShowAds)
            return true;

        // Compares races started in any mode, as counted by IncrementNumberOfTimesStartedGameMode,
        // against the remote threshold.
        Instance.playerHasRacedEnoughLevelsToShowAds = PlayerData.NumberOfTimesStartedAnyRace >= Instance.nrOfRacesNeededToEnableAds;

        if (debugMessagesActive)
            Debug.LogFormat("Number of times player has started a race = {0} , Number of races needed to enabled ads = {1} , Has the user raced enough to show ads? Result = {2}", PlayerData.NumberOfTimesStartedAnyRace,Instance.nrOfRacesNeededToEnableAds , Instance.playerHasRacedEnoughLevelsToShowAds);

        return Instance.playerHasRacedEnoughLevelsToShowAds;
    }

    /// <summary>
    /// Delay before the claim-your-reward reminder; remote settings can replace the default of 6.
    /// </summary>
    int hoursUntilDailyQuestClaimYourRewardNotificationTriggers = 6;

    /// <summary>
    /// Resets state that is kept per game version: the rate-app prompt, the limited-offer timers,
    /// the list of offers bought in this version, and the free-turbo flag that
    /// GivePlayerFreeTurboIfAvailable checks.
    /// </summary>
    void OnUserHasNewGameVersion()
    {
        DataSheet.CooldownTimes.ResetRateAppState();
        DataSheet.CooldownTimes.StartTimeLimitedOffers(false, false);
        PlayerData.lastBoughtOffersPerGameVersion.Clear();
        PlayerData.HasUsedFreeTurboThisGameversion = false;

        if (debugMessagesActive)
            Debug.Log("Has new game version!");
    }

    /// <summary>
    /// Grants one super turbo per game version, and only to a player who has none. The used flag is
    /// set before the powerup is added, then the turbo is selected so it is ready for the next
    /// race.
    /// </summary>
    void GivePlayerFreeTurboIfAvailable()
    {
        if (PlayerData.HasUsedFreeTurboThisGameversion)
            return;

        // A player who already holds a super turbo gets none, and the flag stays unset, so the
        // grant can still happen later in the same version.
        var currentCount = PlayerData.Powerups.GetPowerupCount("PU_SuperTurbo");
        if (currentCount > 0)
            return;

        string source = "Free Powerup";

        PlayerData.HasUsedFreeTurboThisGameversion = true;
        PlayerData.Powerups.AddPowerupCount("PU_SuperTurbo", 1, source);
        SpilWalletUtil.SendWalletEvent(source);

        PlayerData.Powerups.SelectPowerup(PowerupType.Turbo.GetIdentifier());
    }

    /// <summary>
    /// Runs the per-version reset without changing the stored version, so it can be repeated at
    /// will.
    /// </summary>
    internal void ForceUserHasNewGameVersionCheat()
    {
        Debug.Log("FORCED USER HAS NEW GAME VERSION!");
        OnUserHasNewGameVersion();
    }

    /// <summary>
    /// Asks for the online version only when a local sheet has loaded, because the callback
    /// compares against it.
    /// </summary>
    public void UpdateDataSheetIfOutOfDate()
    {
        if (DataSheet != null)
        {
            DataManager.Instance.RequestOnlineDataSheetVersion(OnDataSheetVersionAndIdentifierRetrieved);
        }
    }

    /// <summary>
    /// Downloads when the online version is higher or when a non-empty online identifier differs
    /// from the local one. For example, local 12 against online 12 with the same identifier does
    /// nothing, online 13 downloads, and a lower online version with a new identifier also
    /// downloads.
    /// </summary>
    private void OnDataSheetVersionAndIdentifierRetrieved(int onlineVersion, string onlineIdentifier)
    {
        if (onlineVersion > DataSheet.versionNumber || (!String.IsNullOrEmpty(onlineIdentifier) && DataSheet.identifier != onlineIdentifier))
        {
            DataManager.Instance.RequestOnlineDataSheetDownload(OnOnlineDataSheetLoaded);
        }
    }

    /// <summary>
    /// The ad switches are applied again whatever the outcome; after a successful download they
    /// come from the new sheet.
    /// </summary>
    private void OnOnlineDataSheetLoaded(bool success)
    {
        if (success && debugMessagesActive)
        {
            Debug.Log("online datasheet is loaded");
        }

        SpilAds.SetBannerAdsEnabled(DataSheet.Settings.GetBool("ads_banner_enabled"));
        SpilAds.SetInterstitialAdsEnabled(DataSheet.Settings.GetBool("ads_interstitial_enabled"));
    }

    /// <summary>
    /// A failed load only logs, so the version check, quest renewal and turbo grant are skipped.
    /// </summary>
    private void OnLocalPlayerDataLoaded(bool success)
    {
        if (success)
        {
            if (debugMessagesActive)
            {
                Debug.Log("local playerdata is loaded");
            }

            // The version check runs before the turbo grant, so a new version first clears
            // HasUsedFreeTurboThisGameversion and the free turbo can be given in this same load.
            CheckIfUserHasNewGameVersion();
            RenewDailyQuestsOnANewDay();
            GivePlayerFreeTurboIfAvailable();
        }
        else
        {
            Debug.Log("unable to load local playerdata");
        }
    }

    /// <summary>
    /// Saves nothing while the tutorial is running or still due, and reports false to the callback
    /// in that case. Otherwise it copies quest state into PlayerData, saves locally in the
    /// background, and may then sync online.
    /// </summary>
    public void SavePlayerData (bool includeCloudSave = false, System.Action<bool> callback = null) {
        Debug.LogFormat("GameController:SavePlayerData - Attempting to save playerdata with parameters: saveonline={0} , callback={1}", includeCloudSave, callback);

        // The callback receives false here, the same value as a failed save.
        if (Tutorial.IsActive || Tutorial.ShouldPlay)
        {
            Debug.Log("GameController:SavePlayerData - Skip save: Tutorial not completed");
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        
        if (PlayerData != null && PlayerData.didPlayTutorial)
        {
			Singleton<SocialAchievements>.Instance.SetAchievementProgress(AchievementIdentifier.Tutorialcomplete, 100.0f);
        }

        if (QuestManager != null)
        {
            // The quest state has to be copied into PlayerData before the local save starts, or
            // the file would hold stale quest data.
            PlayerData.QuestManagerSaveData = QuestManager.Save();
        }

        Debug.Log("GameController:SavePlayerData -> Datamanager:SavePlayerDataLocally (async)");
        // The callback fires exactly once, either with the online sync result or with the local
        // save result.
        System.Action<bool> cachedcallback = callback;
        DataManager.SavePlayerDataLocally(asynchronously: true, (success) => {
            Debug.LogFormat("GameController:SavePlayerData -- SavePlayerDataLocally Callback - local player save succes:{0}", success);            
            if (success) {
                // An online sync is attempted only after a successful local save, with a login
                // token present and includeCloudSave set.
                bool canSaveToServer = !String.IsNullOrEmpty(PlayerData.LoginToken);
                if (canSaveToServer) {
                    if (includeCloudSave) {
                        Debug.LogFormat("GameController:SavePlayerData -- SavePlayerDataLocally Callback -> Syncing online playerdata - DataManager:SyncOnlinePlayerdata");
                        DataManager.SyncOnlinePlayerData(syncSuccess => {
                            if (cachedcallback != null) {
                              cachedcallback(syncSuccess);
                            }
                        });
                        // Returning here stops the local result from being reported as well; the
                        // sync callback reports the online result instead.
                        return;
                    }
                }
            }

            // Reached when the local save failed, no login token exists or no cloud save was asked
            // for. For example, a good local save with no token reports true.
            if (cachedcallback != null) {
                cachedcallback(success);
            }
        });
    }

    /// <summary>
    /// Resets and saves player data, then reloads the sheet and the player data through callbacks.
    /// The main menu is reloaded, with the unload list chosen by whether the main menu is the
    /// active scene now.
    /// </summary>
    public void ResetPlayerData()
    {
        DataManager.ResetAndSavePlayerDataLocally();
        DataManager.LoadLocalDataSheet((bool succes) => {
            if (succes && debugMessagesActive)
            {
                Debug.Log("local datasheet is loaded");
            }

            DataManager.Instance.LoadLocalPlayerData(OnLocalPlayerDataLoaded);
        });

        // This writes to the PlayerData object present now, which may be replaced once the reload
        // callback finishes.
        PlayerData.navigateToToken = NavigateToType.None;

        // The first argument picks the menu or the game unload list in SwitchScenes, so it has to
        // match the scene that is active now.
        if (TSSceneManager.IsActiveScene("MainMenu"))
        {
            Instance.LoadMainMenuScene(true, true, false);
        }
        else
        {
            Instance.LoadMainMenuScene(false, true, false);
        }
    }

    /// <summary>
    /// Also clears the paused flag through ResumeGame.
    /// </summary>
    public void ResetTimeScale()
    {
        ResumeGame();
        // A fixed step of 0.01 seconds gives 100 physics steps per second of scaled time.
        Time.fixedDeltaTime = 0.01f;
    }

    public Coroutine ResetServerPlayerData()
    {
        return StartCoroutine(ResetServerPlayerDataRoutine());
    }

    /// <summary>
    /// Gives up at once when there is no network. Otherwise it posts an empty update request to the
    /// player-data endpoint and only logs the outcome.
    /// </summary>
    IEnumerator ResetServerPlayerDataRoutine()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogWarning("Unable to reset playerdata, the user is not connected!");
            yield break;
        }

        // The request is sent with no fields set; its content is whatever PlayerDataUpdateRequest
        // holds by default.
        PlayerDataUpdateRequest requestData = new PlayerDataUpdateRequest();

        WebRequest<BoolResponse> request = new WebRequest<BoolResponse>("playerdata/", HttpRequestMethod.POST, requestData, true, 0);
        while (!request.IsDone())
            yield return null;

        WebResponse<BoolResponse> response = request.GetResponse();
        if (string.IsNullOrEmpty(response.Error))
        {
            Debug.Log("Succesfully reset SaveData on server");
        }
        else
        {
            Debug.Log("Something went wrong resetting SaveData on server");
        }
    }

    /// <summary>
    /// The world-three container is optional; the other four are required. If any required one is
    /// missing, pending show and hide routines are stopped and a polling routine waits for the
    /// containers. Otherwise the map is shown at once and the ride view is hidden.
    /// </summary>
    public void ShowWorldmapView()
    {
        GameObject worldContainer1 = SceneContainerObject.GetReference("Level_selection_world1");
        GameObject worldContainer2 = SceneContainerObject.GetReference("Level_selection_world2");
        GameObject worldContainer3 = SceneContainerObject.GetReference("Level_selection_world3");
        GameObject worldContainer = SceneContainerObject.GetReference("Level_selection");
        GameObject characterRideMenuContainer = SceneContainerObject.GetReference("CharacterRideInMenu");

        // Both pending routines are stopped so that only the newest show or hide request can
        // finish.
        if (worldContainer == null || worldContainer1 == null || worldContainer2 == null || characterRideMenuContainer == null)
        {
            if (willShowWorldmapCoroutine != null) { StopCoroutine(willShowWorldmapCoroutine); willShowWorldmapCoroutine = null; }
            if (willHideWorldmapCoroutine != null) { StopCoroutine(willHideWorldmapCoroutine); willHideWorldmapCoroutine = null; }
            // IsShowingWorldMap changes only once the polling routine has found the containers.
            willShowWorldmapCoroutine = StartCoroutine(ShowWorldWaitForContainerRoutine());
        }
        else
        {
            // A hide still waiting for the containers would undo this show.
            if (willHideWorldmapCoroutine != null) { StopCoroutine(willHideWorldmapCoroutine); willHideWorldmapCoroutine = null; }
            if (worldContainer1 != null)
            {
                worldContainer1.SetActive(true);
            }

            if (worldContainer2 != null)
            {
                worldContainer2.SetActive(true);
            }

            if (worldContainer3 != null)
            {
                worldContainer3.SetActive(true);
            }

            if (worldContainer != null)
            {
                worldContainer.SetActive(true);
            }

            characterRideMenuContainer.SetActive(false);
            IsShowingWorldMap = true;
        }
    }

    private Coroutine willShowWorldmapCoroutine;

    /// <summary>
    /// Waits one frame, then looks up the containers every 0.3 seconds until all required ones
    /// exist. It keeps polling until they do or another show or hide stops it.
    /// </summary>
    IEnumerator ShowWorldWaitForContainerRoutine()
    {
        // The one-frame wait happens only on the show path; the hide routine starts looking up
        // containers at once.
        yield return null;
        GameObject world1Container = null;
        GameObject world2Container = null;
        GameObject world3Container = null;
        GameObject worldContainer = null;
        GameObject characterRideMenuContainer = null;


        // The world-three container does not hold the loop, so the map can show without it.
        while (worldContainer == null || world1Container == null || world2Container == null || characterRideMenuContainer == null)
        {
            world1Container = SceneContainerObject.GetReference("Level_selection_world1");
            world2Container = SceneContainerObject.GetReference("Level_selection_world2");
            world3Container = SceneContainerObject.GetReference("Level_selection_world3");
            worldContainer = SceneContainerObject.GetReference("Level_selection");
            characterRideMenuContainer = SceneContainerObject.GetReference("CharacterRideInMenu");
            yield return CoroutineUtil.WaitForSeconds(0.3f);
        }

        if (world1Container != null)
        {
            world1Container.SetActive(true);
        }

        if (world2Container != null)
        {
            world2Container.SetActive(true);
        }

        if (world3Container != null)
        {
            world3Container.SetActive(true);
        }

        if (worldContainer != null)
        {
            worldContainer.SetActive(true);
        }

        characterRideMenuContainer.SetActive(false);
        IsShowingWorldMap = true;
    }

    private Coroutine willHideWorldmapCoroutine;
    /// <summary>
    /// Mirror of ShowWorldmapView: it hides the map containers, shows the ride view, and falls back
    /// to polling when a required container is missing.
    /// </summary>
    public void HideWorldmapView()
    {
        GameObject world1Container = SceneContainerObject.GetReference("Level_selection_world1");
        GameObject world2Container = SceneContainerObject.GetReference("Level_selection_world2");
        GameObject world3Container = SceneContainerObject.GetReference("Level_selection_world3");
        GameObject worldContainer = SceneContainerObject.GetReference("Level_selection");
        GameObject characterRideMenuContainer = SceneContainerObject.GetReference("CharacterRideInMenu");

        if (worldContainer == null || world1Container == null || world2Container == null || characterRideMenuContainer == null)
        {
            if (willShowWorldmapCoroutine != null) { StopCoroutine(willShowWorldmapCoroutine); willShowWorldmapCoroutine = null; }
            if (willHideWorldmapCoroutine != null) { StopCoroutine(willHideWorldmapCoroutine); willHideWorldmapCoroutine = null; }
            willHideWorldmapCoroutine = StartCoroutine(HideWorldWaitForContainerRoutine());

        }
        else
        {
            // A show still waiting for the containers would undo this hide.
            if (willShowWorldmapCoroutine != null) { StopCoroutine(willShowWorldmapCoroutine); willShowWorldmapCoroutine = null; }
            if (world1Container != null)
            {
                world1Container.SetActive(false);
            }

            if (world2Container != null)
            {
                world2Container.SetActive(false);
            }

            if (world3Container != null)
            {
                world3Container.SetActive(false);
            }

            if (worldContainer != null)
            {
                worldContainer.SetActive(false);
            }

            characterRideMenuContainer.SetActive(true);
            IsShowingWorldMap = false;
        }
    }


    /// <summary>
    /// Same polling as the show routine but with no frame wait first, so the first lookup happens
    /// as soon as the coroutine starts.
    /// </summary>
    IEnumerator HideWorldWaitForContainerRoutine()
    {
        GameObject world1Container = null;
        GameObject world2Container = null;
        GameObject world3Container = null;
        GameObject worldContainer = null;
        GameObject characterRideMenuContainer = null;


        while (worldContainer == null || world1Container == null || world2Container == null || characterRideMenuContainer == null)
        {
            world1Container = SceneContainerObject.GetReference("Level_selection_world1");
            world2Container = SceneContainerObject.GetReference("Level_selection_world2");
            world3Container = SceneContainerObject.GetReference("Level_selection_world3");
            worldContainer = SceneContainerObject.GetReference("Level_selection");
            characterRideMenuContainer = SceneContainerObject.GetReference("CharacterRideInMenu");
            yield return CoroutineUtil.WaitForSeconds(0.3f);
        }

        if (world1Container != null)
        {
            world1Container.SetActive(false);
        }

        if (world2Container != null)
        {
            world2Container.SetActive(false);
        }

        if (world3Container != null)
        {
            world3Container.SetActive(false);
        }

        if (worldContainer != null)
        {
            worldContainer.SetActive(false);
        }

        characterRideMenuContainer.SetActive(true);
        IsShowingWorldMap = false;
    }

    /// <summary>
    /// Set only when the containers are actually switched, not when a request is queued.
    /// </summary>
    public bool IsShowingWorldMap
    {
        get;
        private set;
    }

    /// <summary>
    /// Set by StartObserverWithGameMode and cleared each time the main menu loads.
    /// </summary>
    public bool IsObserving { get; private set; }

    /// <summary>
    /// During a character or ride tryout in normal mode, the menu is pointed at the matching
    /// selection screen and no ad is shown. Otherwise an interstitial needs
    /// ShouldShowInterstitials, the data-sheet setting and the caller's shouldShowAd.
    /// </summary>
    public void LoadMainMenuScene(bool fromMainMenu, bool showLoadingPopup, bool shouldShowAd = false)
    {
        string currentTryingOutIdentifier = PlayerData.TryOuts.CurrentTryingOutIdentifier;
        // Tryouts in other game modes skip this branch and go through the ad check.
        if (!string.IsNullOrEmpty(currentTryingOutIdentifier) && GameMode == GameMode.Normal)
        {
            SetNavigationToSelectionScreenAfterTryout(currentTryingOutIdentifier);
        }
        else if (ShouldShowInterstitials)
        {
            // The data-sheet setting can only turn an ad off; it cannot force one the caller did
            // not ask for.
            if (!DataSheet.Settings.GetBool("show_ad_when_returning_to_menu"))
            {
                shouldShowAd = false;
            }

            if (shouldShowAd)
            {
                SpilAds.ShowInterstitial();
            }
        }

        InternalLoadMainMenu(fromMainMenu, showLoadingPopup);
    }

    /// <summary>
    /// Observer mode ends on every return to the menu. The menu flags are set after the scene
    /// switch starts, so the menu views read them when they appear.
    /// </summary>
    private void InternalLoadMainMenu(bool fromMainMenu, bool showLoadingPopup)
    {
        SetObserverMode(false);

        string[] menuScenesToLoad = new string[] { "MainMenu" };
        SwitchScenes(menuScenesToLoad, fromMainMenu, showLoadingPopup);

        PlayerStatsViewController.CanPlayTransition = true;
        MainMenuViewController.CanShowDailyLogin = true;
        // The promo appears only when coming back from another scene, not on a reload of the menu
        // itself.
        MainMenuViewController.ShowPromo = !fromMainMenu;

        SpilEvents.TrackTransitionToMenu();
        UREvents.TrackTransitionToMenu(GetGameModeString());
    }

    /// <summary>
    /// The character check comes first, so an identifier that is both a character and a ride id
    /// goes to character selection. An identifier that is neither leaves the tokens unchanged.
    /// </summary>
    private void SetNavigationToSelectionScreenAfterTryout(string currentTryingOutIdentifier)
    {
        bool characterIsTriedOut = !string.IsNullOrEmpty(currentTryingOutIdentifier) && IdentifierUtil.IsCharacterId(currentTryingOutIdentifier);
        bool rideIsTriedOut = !string.IsNullOrEmpty(currentTryingOutIdentifier) && IdentifierUtil.IsRideId(currentTryingOutIdentifier);

        if (characterIsTriedOut)
        {
            PlayerData.navigateToToken = NavigateToType.Worldmap;
            PlayerData.navigateToTokenTwo = NavigateToType.Select_Character;
        }
        else if (rideIsTriedOut)
        {
            PlayerData.navigateToToken = NavigateToType.Worldmap;
            PlayerData.navigateToTokenTwo = NavigateToType.Select_Ride;
        }
    }

    /// <summary>
    /// Start analytics are skipped during the tutorial. The race counters go up before the switch
    /// unless the caller says not to, which also feeds the ad race threshold.
    /// </summary>
    public void LoadGameScene(bool fromMainMenu, bool showLoadingPopup, bool shouldIncrementNumberOfTimesStartedGameMode = true)
    {
        if (!Tutorial.IsActive)
        {
            SpilEvents.TrackLevelStartEvent(GameMode);
            UREvents.TrackLevelStartEvent(GameMode);
        }

        if (shouldIncrementNumberOfTimesStartedGameMode)
        {
            IncrementNumberOfTimesStartedGameMode();
        }

        string[] gameScenesToLoad = new string[] { "GameTest" };
        SwitchScenes(gameScenesToLoad, fromMainMenu, showLoadingPopup);

        // The transition is always reported as "Normal", whatever GameMode holds.
        string gameModeString = "Normal";
        SpilEvents.TrackTransitionToGame(gameModeString);
        UREvents.TrackTransitionToGame(gameModeString);
    }

    /// <summary>
    /// Always counts the start, unlike LoadGameScene. ResetTimeScale at the end also clears a pause
    /// left over from the previous scene.
    /// </summary>
    public void LoadEndlessScene(bool fromMainMenu, bool showLoadingPopup)
    {
        if (!Tutorial.IsActive)
        {
            SpilEvents.TrackLevelStartEvent(GameMode);
            UREvents.TrackLevelStartEvent(GameMode);
        }

        IncrementNumberOfTimesStartedGameMode();

        string[] gameScenesToLoad = new string[] { "GameEndless" };
        SwitchScenes(gameScenesToLoad, fromMainMenu, showLoadingPopup);

        SpilEvents.TrackTransitionToGame(Instance.GetGameModeString());
        UREvents.TrackTransitionToGame(Instance.GetGameModeString());

        // Sets timeScale to 1 and the physics step to 0.01 seconds as well as unpausing.
        ResetTimeScale();
    }

    /// <summary>
    /// User-created levels do not add to any race counter. The two trackers get different start
    /// values: a fixed UserCreated mode for one and the current GameMode for the other.
    /// </summary>
    public void LoadUserCreatedScene(bool fromMainMenu, bool showLoadingPopup)
    {
        if (!Tutorial.IsActive)
        {
            SpilEvents.TrackLevelStartEvent(GameMode.UserCreated);
            // Passes the current GameMode, while the line above passes UserCreated explicitly.
            UREvents.TrackLevelStartEvent(GameMode);
        }

        string[] gameScenesToLoad = new string[] { "GameUserCreated" };
        SwitchScenes(gameScenesToLoad, fromMainMenu, showLoadingPopup);

        SpilEvents.TrackTransitionToGame("UserCreated");
        UREvents.TrackTransitionToGame("UserCreated");
    }

    /// <summary>
    /// Saves before leaving; SavePlayerData skips the save while the tutorial is active or due.
    /// </summary>
    public void LoadGameEditorScene(bool fromMainMenu, bool showLoadingPopup)
    {
        Instance.SavePlayerData();

        string[] editorScenesToLoad = new string[] { "LevelEditor" };
        SwitchScenes(editorScenesToLoad, fromMainMenu, showLoadingPopup);

        SpilEvents.TrackTransitionToGame("LevelEditor");
        UREvents.TrackTransitionToGame("LevelEditor");
    }

    /// <summary>
    /// Picks which scenes to unload by where the switch comes from, adds the tutorial scene when it
    /// is marked for deletion, fades the music out and hands over to TSSceneManager.
    /// OnSceneSwitched then starts the new scene.
    /// </summary>
    void SwitchScenes(string[] loadScenes, bool fromMainMenu, bool showLoadingPopup)
    {
        string[] unloadScenes;
        if (fromMainMenu)
        {
            unloadScenes = Constants.MENU_SCENE_UNLOADS;
        }
        else
        {
            unloadScenes = Constants.GAME_SCENE_UNLOADS;
        }

        //special handling when tutorial is active, we need to unload it when we switch scenes due to memory performance issues.
        if (Tutorial.Instance.WillGetDeleted)
        {
            // Copies the unload list into an array one slot longer so the shared constant array is
            // not changed. For example, three entries become four, with "Tutorial" last.
            string[] newUnloadScenes = new string[unloadScenes.Length + 1];
            for (int i = 0; i < unloadScenes.Length; i++)
            {
                newUnloadScenes[i] = unloadScenes[i];
            }
            newUnloadScenes[newUnloadScenes.Length - 1] = "Tutorial";
            unloadScenes = newUnloadScenes;
        }

        if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
        {
            AudioController.StopMusic(.5f);
        }

        // Subscribed here and removed in OnSceneSwitched, so each switch adds and removes one
        // subscription.
        LoadSceneLoader.OnScenesHaveBeenLoaded += OnScenesHaveBeenLoaded;
        TSSceneManager.SwitchScenes(unloadScenes, loadScenes, showLoadingPopup, OnSceneSwitched);
    }

    /// <summary>
    /// Empty handler; it exists so SwitchScenes and OnSceneSwitched can subscribe and unsubscribe.
    /// </summary>
    void OnScenesHaveBeenLoaded(string[] loadedScenes)
    {
    }

    /// <summary>
    /// Starts the level that matches the scene now active. Campaign levels pass true as the first
    /// StartGame argument, while endless and user-created scenes pass true only in the daily modes.
    /// The main menu gets its theme music.
    /// </summary>
    void OnSceneSwitched(string activeSceneName)
    {
        LoadSceneLoader.OnScenesHaveBeenLoaded -= OnScenesHaveBeenLoaded;

        if (activeSceneName == "GameTest")
        {
            LevelManager.Instance.StartGame(true, false);
        }
        else if (activeSceneName == "GameEndless" || activeSceneName == "GameUserCreated")
        {
            // For example, an endless scene in DailyScoreChallenge passes true, while a
            // user-created scene passes false.
            LevelManager.Instance.StartGame(GameMode == GameMode.DailyChallenge || GameMode == GameMode.DailyScoreChallenge, false);
        }
        else if (activeSceneName == "MainMenu")
        {
            AudioController.PlayMusic("music_MainTheme", 1, 0, 0);
        }
    }

    /// <summary>
    /// Daily modes use the league track. Any other mode builds the name from the selected world and
    /// level; for example, world 1 and level 4 give "Level_1_4".
    /// </summary>
    public string GetPlayerSelectedTrackResourceName()
    {
        if (GameMode == GameMode.DailyChallenge)
        {
            return "DC_" + DailyChallengeController.Instance.league;
        }
        if (GameMode == GameMode.DailyScoreChallenge)
        {
            return "DC_" + DailyChallengeController.Instance.league;
        }
        else
        {
            // Bonus and user-created modes also get a campaign-style name here.
            return "Level_" + PlayerData.SelectedWorldIndex + "_" + PlayerData.selectedLevelIndex;
        }
    }

    /// <summary>
    /// Takes the pending server track list, or a random one if there is none, and clears it so it
    /// is used only once. It returns the first entries, up to the track count for the current
    /// league.
    /// </summary>
    public string[] GetTracksForTimeTrial()
    {
        string[] downloaded;

        if (downloadedEndlessTrackData == null)
        {
            downloaded = GetRandomizedTracksForEndlessGame();
        }
        else
        {
            downloaded = downloadedEndlessTrackData;
        }

        downloadedEndlessTrackData = null;

        // For example, a league size of 5 with ten random tracks returns the first five.
        int size = DailyChallengeModel.GetTrackSize(DailyChallengeController.league);

        string[] trackData = new string[size];
        // Array.Copy needs the source to hold at least size entries.
        Array.Copy(downloaded, trackData, size);

        return trackData;
    }

    /// <summary>
    /// Stores server track data for the next GetTracksForEndless or GetTracksForTimeTrial call,
    /// which consumes it.
    /// </summary>
    public void SetEndlessTrackData(string[] trackData)
    {
        downloadedEndlessTrackData = trackData;
    }

    public string[] GetTracksForEndless()
    {
        // For Endless challenge we've received data from server
        if (downloadedEndlessTrackData != null)
        {
            // The server data is cleared once read, so the following endless game falls back to
            // random tracks.
            string[] items = downloadedEndlessTrackData;
            downloadedEndlessTrackData = null;
            return items;
        }

        return GetRandomizedTracksForEndlessGame();
    }

    // Dictionary key is levelindex
    Dictionary<int, string[]> loadedEndlessLevels = new Dictionary<int, string[]>();

    /// <summary>
    /// loadedEndlessLevels is rebuilt on every call, so it only ever holds the latest level's
    /// tracks. A missing asset for the selected level falls back to level 0, and ten pool tracks
    /// are returned in random order.
    /// </summary>
    string[] GetRandomizedTracksForEndlessGame()
    {
        int levelIndex = PlayerData.selectedLevelIndex;

        // Making a new dictionary each time avoids a duplicate-key error from Add when the same
        // level is asked for again.
        loadedEndlessLevels = new Dictionary<int, string[]>();

        var endlessLevelTracks = URResources.Load<SOEndlessLevelTracks>(ResourceType.IP_SPECIFIC, "Track Data/Endless/Endless_Level_" + levelIndex);
        if (endlessLevelTracks == null)
        {
            // If the level-0 asset is also missing, endlessLevelTracks stays null and the next
            // line fails.
            endlessLevelTracks = URResources.Load<SOEndlessLevelTracks>(ResourceType.IP_SPECIFIC, "Track Data/Endless/Endless_Level_" + 0);
        }
        string[] tracksArray = endlessLevelTracks.GetPoolsTracksInRandomOrder(10);

        loadedEndlessLevels.Add(levelIndex, tracksArray);

        // The track names are already copied into tracksArray, so the asset can be unloaded before
        // returning.
        Resources.UnloadAsset(endlessLevelTracks);

        return loadedEndlessLevels[levelIndex];
    }

    /// <summary>
    /// The first call takes the current millisecond (0 to 999) as the seed; later calls reuse it.
    /// Each reset therefore replays the same UnityEngine.Random sequence for the rest of the
    /// process.
    /// </summary>
    public static void ResetRandomSeed()
    {
        if (!didCacheRandomSeed)
        {
            // Uses local time, so the seed varies with the millisecond at which the first call
            // happens.
            cachedRandomSeed = DateTime.Now.Millisecond;
            didCacheRandomSeed = true;
        }

        UnityEngine.Random.InitState(cachedRandomSeed);
    }

    /// <summary>
    /// Rates the selected local track by name. With no network it shows the no-internet popup and
    /// sends nothing.
    /// </summary>
    public void RateCurrentLevel(bool IsRatedUp)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupUtil.Show("error_nointernet");
            return;
        }

        string code = PlayerData.selectedLocalTrackName;
        StartCoroutine(RateLevelRoutine(IsRatedUp, code));

    }

    /// <summary>
    /// Logs the result. The rating event is tracked only when the server returns no error and a
    /// true data flag.
    /// </summary>
    IEnumerator RateLevelRoutine(bool isRatedUp, string code)
    {
        RateLevelRequest reqData = new RateLevelRequest();
        reqData.UCLKey = code;
        reqData.IsRatedUp = isRatedUp;

        WebRequest<BoolResponse> request = new WebRequest<BoolResponse>("ucl/rate", HttpRequestMethod.POST, reqData, true, 0);
        while (!request.IsDone())
            yield return null;

        WebResponse<BoolResponse> response = request.GetResponse();

        // A failed request is logged as an error; a response without error but with a false flag
        // logs "Rate failed".
        if (!string.IsNullOrEmpty(response.Error))
            Debug.LogError("Failed to rate: " + response.Error);
        else if (response.content.data)
        {
            Debug.Log("Rate success");
            SpilEvents.TrackUCLRateEvent(isRatedUp);
        }
        else
            Debug.Log("Rate failed");
    }

    public void InitializeNormalGameMode()
    {
        GameMode = GameMode.Normal;
    }

    public void InitializeUserCreatedGameMode()
    {
        GameMode = GameMode.UserCreated;
    }

    /// <summary>
    /// Which daily mode is used depends only on the build-wide challenge type constant.
    /// </summary>
    public void InitializeDailyChallengeGameMode()
    {
        if (Constants.DAILYCHALLENGE_TYPE == DailyChallengeType.ScoreChallenge)
        {
            GameMode = GameMode.DailyScoreChallenge;
        }
        else
        {
            GameMode = GameMode.DailyChallenge;
        }
    }

    /// <summary>
    /// Sets the game mode, clears the downloaded ghost cache, turns on observer mode, then starts
    /// the race from the menu. Modes with no case here, such as Bonus, keep the current GameMode.
    /// </summary>
    public void StartObserverWithGameMode(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.Normal:
                InitializeNormalGameMode();
                break;
            case GameMode.UserCreated:
                InitializeUserCreatedGameMode();
                break;
            case GameMode.DailyChallenge:
            case GameMode.DailyScoreChallenge:
                InitializeDailyChallengeGameMode();
                break;
        }

        // Clearing the ghost cache before the race starts means ghost data is fetched fresh for
        // what is being observed.
        DailyChallengeController.Instance.ClearDownloadedGhostCache();
        
        SetObserverMode(true);

        Instance.StartCampaignGameFromMenu();
    }

    public void SetObserverMode(bool isObserving)
    {
        IsObserving = isObserving;
    }

    public void StartCampaignGameFromMenu()
    {
        StartCampaignGameInternal(true);
    }

    public void StartCampaignGameFromGame()
    {
        StartCampaignGameInternal(false);
    }

    /// <summary>
    /// Plays the start sound and hides tutorial step 13 if it is showing. Both daily modes load the
    /// endless scene and log their league; every other mode loads the campaign scene.
    /// </summary>
    private void StartCampaignGameInternal(bool fromMenu)
    {
        int playerLevel = PlayerData.Experience.PlayerLevel;

        AudioController.Play("sfx_gui_levelstart", AudioListenerUtil.Get().transform);

        // Step 13 is hidden here because the race is starting and the scene is about to change.
        if (Tutorial.Step == 13)
        {
            Tutorial.Instance.HideStep("step_13");
        }

        FabricEvents.LogStartedLevelFromMenu(GameMode);
        UREvents.LogStartedLevelFromMenu(GameMode);

        // The two daily branches do the same work; they differ only in which GameMode value they
        // test.
        if (GameMode == GameMode.DailyChallenge)
        {
            UREvents.TrackDCStartLeague(DailyChallengeController.league);
            LoadEndlessScene(fromMenu, true);
        }
        else if (GameMode == GameMode.DailyScoreChallenge)
        {
            UREvents.TrackDCStartLeague(DailyChallengeController.league);
            LoadEndlessScene(fromMenu, true);
        }
        else
        {
            LoadGameScene(fromMenu, true);
        }

        return;
    }

    /// <summary>
    /// Sets the navigation tokens the main menu reads for the current mode, then loads the menu
    /// with an ad allowed. In normal mode with force-continue turned on, it may instead start the
    /// next level directly.
    /// </summary>
    public void NavigateToMainMenuFromGame()
    {
        // A tutorial at or before step 6 is forced to step 6 and sent to the world map, so the
        // tutorial resumes from that step.
        if (Tutorial.IsActive && Tutorial.Step <= 6)
        {
            Tutorial.HideStep("step_6");
            Tutorial.Step = 6;
            PlayerData.navigateToToken = NavigateToType.Worldmap;
            PlayerData.navigateToTokenTwo = NavigateToType.None;
        }
        else if (GameMode == GameMode.Normal)
        {
            bool mustForceContinue= DataSheet.Settings.GetBool("force_continue_button_to_load_next_level");
            int rideSelectionFrequency = DataSheet.Settings.GetInt("show_ride_selection_after_levels");

            PlayerData.navigateToToken = NavigateToType.Worldmap;
            PlayerData.navigateToTokenTwo = NavigateToType.Worldmap_From_Game;

            // With force-continue on, the level index goes up by one and its world is looked up
            // again. The race either starts straight away or the menu opens ride selection.
            if (mustForceContinue)
            {
                // The zero check prevents a modulo by zero. For example, with a frequency of 3,
                // six started races give 6 % 3 == 0 and open ride selection, while seven races go
                // straight on.
                bool shouldShowRideSelection = rideSelectionFrequency != 0 && (PlayerData.NumberOfTimesStartedNormalRace % rideSelectionFrequency == 0) && PlayerData.NumberOfTimesStartedNormalRace != 0;
                
                if (rideSelectionFrequency != 0 && shouldShowRideSelection)
                {
                    PlayerData.navigateToToken = NavigateToType.Worldmap;
                    PlayerData.navigateToTokenTwo = NavigateToType.Select_Ride;
                    // In both branches the next level is selected here, so ride selection opens
                    // with that level already chosen.
                    PlayerData.selectedLevelIndex = PlayerData.selectedLevelIndex + 1;
                    PlayerData.SelectedWorldIndex = DataSheet.Levels.GetWorldIndexForLevelIndex(PlayerData.selectedLevelIndex);
                }
                else
                {
                    PlayerData.selectedLevelIndex = PlayerData.selectedLevelIndex + 1;
                    PlayerData.SelectedWorldIndex = DataSheet.Levels.GetWorldIndexForLevelIndex(PlayerData.selectedLevelIndex);
                
                    if (!string.IsNullOrEmpty(PlayerData.TryOuts.CurrentTryingOutIdentifier))
                    {
                        PlayerData.TryOuts.FinishCurrentTryOut();
                    }

                    // Going straight to the next level returns early, so the main menu is not
                    // loaded and no ad is offered.
                    StartCampaignGameFromGame();

                    return;
                }
            }
        }
        else if (GameMode == GameMode.DailyChallenge)
        {
            PlayerData.navigateToToken = NavigateToType.DailyChallenge;
            PlayerData.navigateToTokenTwo = NavigateToType.None;

            // When the user finishes a race, we schedule a new notification
            NotificationsHandler.ScheduleChallengeNotifications();
        }
        else if (GameMode == GameMode.DailyScoreChallenge)
        {
            PlayerData.navigateToToken = NavigateToType.DailyChallenge;
            PlayerData.navigateToTokenTwo = NavigateToType.None;

            // When the user finishes a race, we schedule a new notification
            NotificationsHandler.ScheduleChallengeNotifications();
        }
        else if (GameMode == GameMode.UserCreated)
        {
            // User-created games go back to whichever screen opened them, as stored in
            // userCreatedSource.
            PlayerData.navigateToToken = PlayerData.userCreatedSource;
            PlayerData.navigateToTokenTwo = NavigateToType.None;
        }
        else
        {
            PlayerData.navigateToToken = NavigateToType.None;
            PlayerData.navigateToTokenTwo = NavigateToType.Worldmap_From_Game;
        }

        // Reached by every path except the direct next-level start. The return to the menu allows
        // an interstitial, subject to LoadMainMenuScene's checks.
        LoadMainMenuScene(false, true, true);
    }

    /// <summary>
    /// Normal and both daily modes add to their own counters. Bonus and user-created modes add only
    /// to the any-race count, which the ad threshold reads.
    /// </summary>
    private void IncrementNumberOfTimesStartedGameMode()
    {
        switch (GameMode)
        {
            case GameMode.Normal:
                PlayerData.NumberOfTimesStartedNormalRace += 1;
                break;
            case GameMode.Bonus:
                break;
            case GameMode.UserCreated:
                break;
            case GameMode.DailyChallenge:
            case GameMode.DailyScoreChallenge:
                PlayerData.NumberOfTimesStartedDailyChallenge += 1;
                break;
        }

        // Counted for every mode, including those with no per-mode counter.
        PlayerData.NumberOfTimesStartedAnyRace += 1;
    }

    /// <summary>
    /// Listeners are called with no arguments; OnSkinShouldReload, subscribed in Start, is one of
    /// them.
    /// </summary>
    public delegate void SkinReloadHandler();

    public event SkinReloadHandler onSkinShouldReload;

    /// <summary>
    /// Copes with having no subscribers.
    /// </summary>
    public void RaiseSkinReloadEvent()
    {
        if (onSkinShouldReload != null)
        {
            onSkinShouldReload();
        }
    }

    // In case the player changes his skin in the menu / shop when the main scene is present
    void OnSkinShouldReload()
    {
        // Applies only in the launch and main-menu scenes, and only when data and a player
        // reference exist. The player model is rebuilt from the main selected character and ride
        // skins.
        if (TSSceneManager.IsActiveScene("LaunchScene") || TSSceneManager.IsActiveScene("MainMenu"))
        {
            if (DataSheet == null || PlayerData == null)
            {
                return;
            }

            // Reads the main selected skin for the character and for the ride; other skin
            // selections are not applied here.
            string characterSkinIdentifier = PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier;
            string rideSkinIdentifier = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;

            if (Player.PlayerReference != null)
            {
                Player.PlayerReference.InitByIds(characterSkinIdentifier, rideSkinIdentifier);
            }
        }
    }

    /// <summary>
    /// Static, so it is read without the instance; only PauseGame and ResumeGame change it.
    /// </summary>
    public static bool IsPaused { get; private set; }

    /// <summary>
    /// A time scale of 0 stops scaled time and physics. Effects driven by unscaled time, such as
    /// the shader vector set in Update, keep running.
    /// </summary>
    public static void PauseGame()
    {
        if (debugMessagesActive)
        {
            Debug.Log("Pausing game...");
        }

        IsPaused = true;
        // Nothing else is saved here; ResumeGame and ResetTimeScale set the scale back to 1.
        Time.timeScale = 0.0f;
    }

    public static void ResumeGame()
    {
        if (debugMessagesActive)
        {
            Debug.Log("Resuming game...");
        }

        IsPaused = false;
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Every check must pass, in this order: game type, a valid pack index, an active limited-offer
    /// cooldown, a chosen character sex, the pack not yet bought, then country. The country check
    /// passes if the offer is on for all countries, in the editor, or when the current language
    /// string matches a listed code ignoring case.
    /// </summary>
    public bool StarterPackIsAvailable()
    {
        // Starter packs exist only for the ThrillRush game type.
        if (Constants.GAME_TYPE != GameType.ThrillRush)
        {
            return false;
        }

        int packIndex = PlayerData.Packs.StarterPackIndex();

        if (packIndex == -1)
        {
            return false;
        }

        var pack = DataSheet.IAPPacks.GetById(packIndex);
        // The offer is available only while its limited-offer key is on cooldown; once the
        // cooldown ends it is no longer offered.
        if (!PlayerData.CooldownTimes.IsOnCooldown(pack.limitedOfferKey))
        {
            return false;
        }

        if (PlayerData.FirstChosenCharacterSex == Sex.Unknown)
        {
            return false;
        }

        if (PlayerData.Packs.DidBuyPack(packIndex))
        {
            return false;
        }

        // When the offer is on for all countries, the comma-separated country list is not read at
        // all.
        bool availableInAllCountries = RemoteSettingsUtil.StarterPackOfferEnabledForAllCountries;
        if (availableInAllCountries)
        {
            return true;
        }

        string[] countryCodes = DataSettingsModel.SeparateStringByComma(RemoteSettingsUtil.StarterPackOfferEnabledCountries);

        // A null country list returns false before the editor check, so even the editor needs a
        // list.
        if (countryCodes == null) return false;

        // Check for editor because our current country code is on a Japan-baked device
        if (Constants.IS_EDITOR)
        {
            // The editor accepts any listed country code without matching against the language.
            return true;
        }

        string currentLanguage = TSLocalization.Instance.localizationSetting.value.languageString;

        // Matches the localization language string against the codes, ignoring case; for example
        // "JP" matches "jp".
        bool countryCodeMatched = countryCodes.AnySafe(i => i.Equals(currentLanguage, StringComparison.OrdinalIgnoreCase));

        if (countryCodeMatched)
        {
            return true;
        }

        return false;
    }
}
