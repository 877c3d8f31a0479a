// The race runner of a race scene (GameTest, GameEndless, GameUserCreated, LevelEditor). GameController.OnSceneSwitched
// calls StartGame: the track is built through TrackManager, the rider is placed on the start line, the start screen
// (powerups, or the daily challenge's) and the HUD's countdown are shown, then the race runs on the frame loop. The
// rider moves from the InputController's inputs; game time and distance count; crossed checkpoints become restart
// points; the race ends at the finish line (results) or in a game over (a crash, leaving the track's bounds, the daily
// timer running out) that the HUD shows. A finished race records the level result, stars, experience, gold and quest
// progress in PlayerData.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : SingleSceneSingleton<LevelManager>
{
    [SerializeField] private Player player;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private Vector3 cameraOffset = new Vector3(0f, 3f, -20f);
    [SerializeField] private float turboDuration = 5f;
    [SerializeField] private float turboSpeedFactor = 1.5f;
    [SerializeField] private float superHeroSpeedFactor = 1.25f;
    [SerializeField] private float recordInterval = 0.1f;
    [SerializeField] private float lastSecondsWarning = 5f;

    private static PlayerData PlayerData { get { return GameController.PlayerData; } }
    private static ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private static GameController Game { get { return Singleton<GameController>.Instance; } }
    private static InputController Controls { get { return Singleton<InputController>.Instance; } }

    private TrackManager tracks;
    private Coroutine raceRoutine;
    private bool countingDown;
    private bool racing;
    private bool playMarked;
    private bool lastSecondsShown;
    private float turboTimeLeft;
    private float checkpointTime;
    private float nextRecordTime;
    private int triesAtCheckpoint;
    private Vector3 startPosition;
    private readonly HashSet<string> reachedCheckpoints = new HashSet<string>();
    private readonly List<CheckpointObject> recordedCheckpoints = new List<CheckpointObject>();
    private readonly List<GhostPlayer> ghosts = new List<GhostPlayer>();

    public GameHUDViewController gameHUDViewController { get; set; }
    public ScoreManager scoreManager { get; } = new ScoreManager();
    public GameState GameState { get; private set; } = GameState.Paused;
    public GameOverReason GameOverReason { get; private set; }
    public float GameTime { get; private set; }
    public float FurthestDistance { get; private set; }
    public PhysicalPlayer PhysicalPlayer { get; private set; }
    public Camera MainCamera { get { return mainCamera; } }
    public bool IsLevelEditor { get; private set; }
    public bool CoinDoublerIsActive { get; private set; }
    public bool ShieldIsActive { get; private set; }
    public bool SuperHeroPowerupIsActive { get; private set; }
    public string currentCheckpointIdentifier { get; private set; }
    public string nextCheckpointIdentifier { get; set; }
    public bool needToSkipCheckpoint { get; private set; }
    public int RetriesFromStart { get; private set; }
    public int RetriesFromCheckpoint { get; private set; }

    // The player's run, as the ghosts replay one.
    public RecordingContainerBinary Recording { get; private set; }

    // The daily score challenge's score: banked stunt score plus the whole metres ridden.
    public long CurrentTrialScore { get { return scoreManager.TrialScore + (long)FurthestDistance; } }

    private bool IsDailyMode { get { return Game.GameMode == GameMode.DailyChallenge || Game.GameMode == GameMode.DailyScoreChallenge; } }

    protected override void Awake()
    {
        base.Awake();
        IsLevelEditor = gameObject.scene.name == "LevelEditor";
        PhysicalPlayer = player.GetComponent<PhysicalPlayer>() ?? player.gameObject.AddComponent<PhysicalPlayer>();
        PhysicalPlayer.Crossed += OnCrossed;
    }

    private void Start()
    {
        // The level editor opens on the track being edited; StartGame starts the races of the other scenes.
        if (IsLevelEditor)
        {
            raceRoutine = StartCoroutine(OpenEditorRoutine());
        }
    }

    public void StartGame(bool showStartScreen, bool skipCountdown)
    {
        RetriesFromStart = RetriesFromCheckpoint = 0;
        CoinDoublerIsActive = ShieldIsActive = SuperHeroPowerupIsActive = false;
        currentCheckpointIdentifier = null;
        player.InitByIds(PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier, PlayerData.RideSkinSelections.mainSelectedSkin.identifier);
        if (raceRoutine != null) StopCoroutine(raceRoutine);
        raceRoutine = StartCoroutine(StartGameRoutine(showStartScreen, skipCountdown));
    }

    private IEnumerator StartGameRoutine(bool showStartScreen, bool skipCountdown)
    {
        yield return BuildTrack();
        yield return BeginRace(true, showStartScreen, skipCountdown);
    }

    private IEnumerator OpenEditorRoutine()
    {
        // The track's objects go into the active scene, which is this one once the loading screen has switched to it.
        while (UnityEngine.SceneManagement.SceneManager.GetActiveScene() != gameObject.scene) yield return null;
        yield return BuildTrack();
        GoToLevelEditor();
    }

    private IEnumerator BuildTrack()
    {
        tracks = SingleSceneSingleton<TrackManager>.Instance ?? new GameObject("TrackManager").AddComponent<TrackManager>();
        GameMode mode = Game.GameMode;
        var trackLoads = new List<TrackLoadData>();
        if (mode == GameMode.DailyChallenge || mode == GameMode.DailyScoreChallenge)
        {
            foreach (string levelName in mode == GameMode.DailyChallenge ? Game.GetTracksForEndless() : Game.GetTracksForTimeTrial())
            {
                trackLoads.Add(new TrackLoadData { levelName = levelName, trackFileLocation = TrackFileLocation.InternalFolder });
            }
        }
        else if (mode == GameMode.UserCreated || IsLevelEditor)
        {
            string localName = string.IsNullOrEmpty(PlayerData.selectedLocalTrackName) ? "TEMPLATE" : PlayerData.selectedLocalTrackName;
            trackLoads.Add(new TrackLoadData { levelName = localName, trackFileLocation = TrackFileLocation.LocalFolder });
        }
        else
        {
            trackLoads.Add(new TrackLoadData { levelName = Game.GetPlayerSelectedTrackResourceName(), trackFileLocation = TrackFileLocation.InternalFolder });
        }

        yield return tracks.LoadAllASync(trackLoads);
        if (mode == GameMode.DailyChallenge)
        {
            yield return tracks.StartCoroutine(tracks.InitializeEndlessModeRoutine());
        }
        else if (mode == GameMode.DailyScoreChallenge)
        {
            yield return tracks.StartCoroutine(tracks.InitializeTimeModeRoutine());
        }
        startPosition = tracks.GetStartingPosition(null);
    }

    // Puts the rider on the start line (or the current checkpoint), then start screen, countdown, race.
    private IEnumerator BeginRace(bool fromStart, bool showStartScreen, bool skipCountdown)
    {
        racing = countingDown = false;
        GameState = GameState.Paused;
        GameOverReason = GameOverReason.None;
        Controls.ResetInput();
        turboTimeLeft = 0f;
        lastSecondsShown = false;
        if (fromStart)
        {
            GameTime = checkpointTime = FurthestDistance = 0f;
            scoreManager.Reset(DataSheet.Settings.GetInt("score_per_airtime_second"));
            reachedCheckpoints.Clear();
            recordedCheckpoints.Clear();
            Recording = new RecordingContainerBinary();
            nextRecordTime = 0f;
            playMarked = false;
        }
        else
        {
            GameTime = checkpointTime;
        }
        PlaceRider();

        // The HUD registers itself in its Start.
        for (int i = 0; gameHUDViewController == null && i < 2; i++)
        {
            yield return null;
        }
        GameHUDViewController hud = gameHUDViewController;
        if (hud != null)
        {
            hud.Reset(scoreManager.Gold);
            // A retry comes from the game over view: the race goes on once the HUD is back on top.
            while (hud.NavigationController != null && (hud.NavigationController.IsInTransition || hud.NavigationController.TopViewController != hud))
            {
                yield return null;
            }
        }

        if (showStartScreen && hud != null && !Tutorial.IsActive && !IsLevelEditor && Game.GameMode != GameMode.UserCreated)
        {
            bool closed = false;
            if (IsDailyMode)
            {
                hud.ShowDailyChallengeStartScreen(() => closed = true);
            }
            else
            {
                hud.ShowPowerups(() => closed = true);
            }
            while (!closed)
            {
                yield return null;
            }
        }

        countingDown = true;
        if (hud == null || skipCountdown)
        {
            OnCountdownFinished();
        }
        else
        {
            hud.PlayStartCountdown(OnCountdownFinished);
        }
    }

    private void OnCountdownFinished()
    {
        if (!countingDown) return;
        countingDown = false;
        racing = true;
        GameState = GameState.Playing;
        if (gameHUDViewController != null) gameHUDViewController.UpdatePowerupVisuals();
    }

    private void PlaceRider()
    {
        PhysicalPlayer.Place(tracks.GetStartingPosition(currentCheckpointIdentifier), tracks.GetStartingRotation(currentCheckpointIdentifier));
    }

    private void Update()
    {
        InputController controls = Controls;
        if (controls.menuPressedMenu && !GameController.IsPaused && (GameState == GameState.Playing || countingDown))
        {
            // The menu button pauses the race; in the level editor it ends the test ride.
            controls.menuPressedMenu = false;
            if (IsLevelEditor)
            {
                GoToLevelEditor();
                return;
            }
            SetState(GameState.Paused);
            GameController.PauseGame();
            if (gameHUDViewController != null) gameHUDViewController.ShowPause();
            return;
        }
        if (GameState != GameState.Playing)
        {
            return;
        }

        if (controls.menuPowerupUsed)
        {
            controls.menuPowerupUsed = false;
            string selected = PlayerData.Powerups.GetSelectedPowerupIdentifier();
            if (!string.IsNullOrEmpty(selected)) OnPowerupUsed(selected);
        }
        if (controls.menuPowerupUsedTutorial)
        {
            controls.menuPowerupUsedTutorial = false;
            turboTimeLeft = turboDuration;
        }

        float deltaTime = Time.deltaTime;
        GameTime += deltaTime;
        turboTimeLeft = Mathf.Max(0f, turboTimeLeft - deltaTime);
        PhysicalPlayer.SpeedMultiplier = (turboTimeLeft > 0f ? turboSpeedFactor : 1f) * (SuperHeroPowerupIsActive ? superHeroSpeedFactor : 1f);
        PhysicalPlayer.Drive(controls.Throttle, controls.Rotation, deltaTime);
        if (!racing) return;

        Vector3 position = PhysicalPlayer.Rigidbody.position;
        FurthestDistance = Mathf.Max(FurthestDistance, position.x - startPosition.x);
        if (PhysicalPlayer.Landed)
        {
            if (PhysicalPlayer.LandedUpsideDown)
            {
                GameOver(GameOverReason.HitHead);
                if (!racing) return;
            }
            for (int i = 0; i < Mathf.Abs(PhysicalPlayer.LandedFlips); i++)
            {
                OnStunt(PhysicalPlayer.LandedFlips > 0);
            }
        }
        if (scoreManager.Tick(deltaTime) && gameHUDViewController != null)
        {
            gameHUDViewController.OnGoldEarned(scoreManager.Gold, true);
        }
        if (GameTime >= nextRecordTime)
        {
            nextRecordTime = GameTime + recordInterval;
            Recording.recording.Add(new RecordObjectBinary(position, PhysicalPlayer.transform.rotation, GameTime, (uint)CurrentTrialScore));
        }

        if (IsDailyMode)
        {
            if (Game.GameMode == GameMode.DailyChallenge) tracks.EndlessUpdate(position); else tracks.TimeTrialUpdate(position);
            float timeLeft = DailyChallengeModel.GetTimerDuration(Singleton<DailyChallengeController>.Instance.league) - GameTime;
            if (timeLeft <= lastSecondsWarning && !lastSecondsShown && gameHUDViewController != null)
            {
                lastSecondsShown = true;
                gameHUDViewController.PlayLastSecondsCountdown();
            }
            if (timeLeft <= 0f)
            {
                GameOver(GameOverReason.TimeUp);
                return;
            }
        }
        if (!tracks.CheckPlayerInsideBounds(position))
        {
            GameOver(GameOverReason.BelowLevel);
        }
    }

    private void LateUpdate()
    {
        // The camera follows the rider from its rig; detached (the screenshot mode) it stays where it is put.
        if (mainCamera != null && mainCamera.transform.parent != null && !GameController.IsPaused)
        {
            mainCamera.transform.position = PhysicalPlayer.transform.position + cameraOffset;
        }
    }

    private void OnStunt(bool frontFlip)
    {
        string stunt = frontFlip ? "stunt_front360" : "stunt_back360";
        int coins = DataSheet.Settings.GetInt("single_stunt_reward") * (CoinDoublerIsActive ? 2 : 1);
        scoreManager.AddStunt(frontFlip, coins, DataSheet.Settings.GetInt(stunt));
        if (gameHUDViewController != null) gameHUDViewController.OnPlayerStunt(stunt, scoreManager.Multiplier);
    }

    // The triggers that need the race rather than a message of their own.
    private void OnCrossed(GameObject crossed)
    {
        if (!racing) return;
        if (crossed.GetComponent<DeathTrigger>() != null)
        {
            GameOver(GameOverReason.BelowLevel);
        }
        else if (crossed.GetComponent<BetterRideTrigger>() != null && gameHUDViewController != null && Game.GameMode == GameMode.Normal)
        {
            string recommended = DataSheet.Levels.GetRecommendedRideById(PlayerData.selectedLevelIndex);
            if (!string.IsNullOrEmpty(recommended) && recommended != (string)PlayerData.RideSkinSelections.mainSelectedSkin.identifier)
            {
                gameHUDViewController.ShowBetterUI(0);
            }
        }
    }

    // The checkpoint the rider crossed (CheckPoint.OnTriggerEnter); null clears it, so a restart begins at the start
    // line. The restart point itself comes from TrackManager by the identifier.
    public void SetCheckPoint(string checkpointIdentifier, Vector3 position, Quaternion rotation)
    {
        if (checkpointIdentifier == null)
        {
            currentCheckpointIdentifier = null;
            triesAtCheckpoint = 0;
            needToSkipCheckpoint = false;
            return;
        }
        if (!racing || !reachedCheckpoints.Add(checkpointIdentifier)) return;

        currentCheckpointIdentifier = checkpointIdentifier;
        checkpointTime = GameTime;
        triesAtCheckpoint = 0;
        needToSkipCheckpoint = false;
        recordedCheckpoints.Add(new CheckpointObject { timestamp = GameTime, checkpointID = checkpointIdentifier });
        AddQuestProgress(QuestType.CHECKPOINT, 1f);

        float ghostTime = ghosts.Count > 0 && ghosts[0] != null ? ghosts[0].GetCheckpointTime(checkpointIdentifier) : -1f;
        if (gameHUDViewController == null) return;
        if (ghostTime >= 0f) gameHUDViewController.OnCheckpointReached(GameTime - ghostTime);
        else gameHUDViewController.OnCheckpointReached();
    }

    public void SkipToCheckPoint(string checkpointIdentifier)
    {
        currentCheckpointIdentifier = checkpointIdentifier;
        if (checkpointIdentifier != null) reachedCheckpoints.Add(checkpointIdentifier);
        triesAtCheckpoint = 0;
        needToSkipCheckpoint = false;
    }

    // Paused holds the race (the HUD's popups, pause); Finished is the finish line being reached.
    public void StopGame(GameState state)
    {
        if (state == GameState.Finished)
        {
            Finish();
            return;
        }
        SetState(state);
    }

    private void SetState(GameState state)
    {
        GameState = state;
        Controls.ResetInput();
    }

    public void ResumeGame()
    {
        GameController.ResumeGame();
        Controls.ResetInput();
        if (countingDown && gameHUDViewController != null)
        {
            // A menu press stopped the countdown; going on starts the race.
            gameHUDViewController.OnReadyFinished();
        }
        else if (racing && GameState == GameState.Paused)
        {
            GameState = GameState.Playing;
        }
    }

    // The retry of GameOverNoLivesViewController: from the start, or from the current checkpoint.
    public void ResetGame(bool restartFromBeginning, bool showPowerupScreen, bool skipCountdown)
    {
        if (restartFromBeginning) RetriesFromStart++; else RetriesFromCheckpoint++;
        GameController.ResumeGame();
        tracks.ResetTracks();
        if (raceRoutine != null) StopCoroutine(raceRoutine);
        raceRoutine = StartCoroutine(BeginRace(restartFromBeginning, showPowerupScreen, skipCountdown));
    }

    // Back from a test ride to editing the track.
    public void GoToLevelEditor()
    {
        racing = countingDown = false;
        SetState(GameState.Paused);
        currentCheckpointIdentifier = null;
        PlaceRider();
        if (gameHUDViewController != null) gameHUDViewController.ShowLevelEditor();
    }

    // The superhero powerup dresses the rider as the superhero for the race; this puts the selection back.
    public void RestoreCharacterAndRide()
    {
        SuperHeroPowerupIsActive = false;
        player.InitByIds(PlayerData.CharacterSkinSelections.mainSelectedSkin.identifier, PlayerData.RideSkinSelections.mainSelectedSkin.identifier);
    }

    // Applies a powerup by its identifier (PU_...), using one from the player's stock unless it is free for them.
    // True when it is in use afterwards.
    public bool OnPowerupUsed(string powerupIdentifier)
    {
        PowerupType type = powerupIdentifier.ParseIdentifierEnum(PowerupType.None);
        if (type == PowerupType.None || PlayerData == null) return false;

        bool wasActive = type == PowerupType.CoinDoubler ? CoinDoublerIsActive : type == PowerupType.Shield ? ShieldIsActive : type == PowerupType.SuperHero && SuperHeroPowerupIsActive;
        if (wasActive) return true;

        bool free = type == PowerupType.SuperHero && PlayerData.RideUnlocks.HasUnlocked(Constants.SUPERHERO_BOY_RIDE_IDENTIFIER);
        if (!free && !PlayerData.Powerups.AddPowerupCount(powerupIdentifier, -1, "Powerup Used", "Ingame", true, false))
        {
            return false;
        }

        switch (type)
        {
            case PowerupType.CoinDoubler:
                CoinDoublerIsActive = true;
                if (gameHUDViewController != null) gameHUDViewController.SetCoinDoublerActive(true);
                break;
            case PowerupType.Shield:
                ShieldIsActive = true;
                break;
            case PowerupType.SuperHero:
                // A fresh superhero selection uses up one of the free trials.
                PlayerData.PlayerSuperHeroPowerupSelection.OnSuperHeroSelect(false);
                SuperHeroPowerupSelectionData.OnSuperHeroSelect();
                SuperHeroPowerupIsActive = true;
                player.InitByIds(Constants.SUPERHERO_CH_SEX, Constants.SUPERHERO_BOY_RIDE_IDENTIFIER);
                break;
            case PowerupType.Turbo:
                turboTimeLeft = turboDuration;
                break;
        }
        if (gameHUDViewController != null) gameHUDViewController.OnPowerupUsed(powerupIdentifier);
        return true;
    }

    // Replays a recorded run beside the rider; the HUD points at the first ghost.
    public GhostPlayer AddGhost(RecordingContainerBinary recording)
    {
        GhostPlayer ghost = new GameObject("Ghost").AddComponent<GhostPlayer>();
        ghost.Init(recording);
        ghosts.Add(ghost);
        if (ghosts.Count == 1 && gameHUDViewController != null) gameHUDViewController.SetGhostTarget(ghost);
        return ghost;
    }

    private void GameOver(GameOverReason reason)
    {
        if (!racing) return;
        if (reason == GameOverReason.HitHead && ShieldIsActive)
        {
            // The shield takes the crash.
            ShieldIsActive = false;
            return;
        }
        if (Game.GameMode == GameMode.DailyChallenge)
        {
            // The distance challenge runs against the clock: a crash puts the rider back on the checkpoint and the
            // time that runs out ends the race with its results.
            if (reason != GameOverReason.TimeUp) PlaceRider(); else Finish();
            return;
        }

        racing = false;
        GameOverReason = reason;
        SetState(GameState.Finished);
        EndRun();
        triesAtCheckpoint++;
        needToSkipCheckpoint = currentCheckpointIdentifier != null && triesAtCheckpoint >= DataSheet.Settings.GetInt("amount_of_tries_before_skip_checkpoint", 3);
        MarkPlayed();
        if (gameHUDViewController != null) gameHUDViewController.ShowGameOver(reason);
        Game.SavePlayerData();
    }

    private void Finish()
    {
        if (!racing) return;
        racing = false;
        GameOverReason = GameOverReason.None;
        SetState(GameState.Finished);
        EndRun();
        bool newRecord = RecordResult();
        MarkPlayed();
        if (gameHUDViewController != null)
        {
            if (IsLevelEditor) gameHUDViewController.ShowTestComplete();
            else gameHUDViewController.ShowGameResults(newRecord, false);
        }
        Game.SavePlayerData();
    }

    // Banks the running combo and closes the run's recording (its ghost).
    private void EndRun()
    {
        scoreManager.Bank();
        Recording.recordingArray = Recording.recording.ToArray();
        Recording.checkpointArray = recordedCheckpoints.ToArray();
        Recording.characterId = player.CharacterIdentifier;
        Recording.rideId = player.RideIdentifier;
    }

    private void MarkPlayed()
    {
        if (playMarked) return;
        playMarked = true;
        VIPPromotionData.MarkGamePlayed();
        AddQuestProgress(QuestType.RACES, 1f);
    }

    // What a finished race gives: in a campaign level the result and the experience and gold of newly earned stars,
    // in every mode the race's gold and quest progress. True for a new fastest time.
    private bool RecordResult()
    {
        GameMode mode = Game.GameMode;
        int gold = (int)scoreManager.Gold;
        bool newRecord = false;
        if (mode == GameMode.Normal && !IsLevelEditor)
        {
            int level = PlayerData.selectedLevelIndex;
            DataRewardsModel rewards = DataSheet.Rewards;
            int previousStars = rewards.GetStarsRewarded(mode, PlayerData.LevelScores.GetLevelFastestTimeById(level));
            int stars = rewards.GetStarsRewarded(mode, GameTime);
            newRecord = PlayerData.LevelScores.SetLevelResult(level, scoreManager.Gold, GameTime, false);
            if (stars > previousStars)
            {
                int experience = rewards.GetTotalXPRewardForStars(stars, mode) - rewards.GetTotalXPRewardForStars(previousStars, mode);
                gold += rewards.GetTotalGoldRewardForStars(stars, mode) - rewards.GetTotalGoldRewardForStars(previousStars, mode);
                PlayerData.Experience.AddExperience(experience);
                AddQuestProgress(QuestType.XP, experience);
                AddQuestProgress(QuestType.STARS, stars - previousStars);
            }
            if (stars >= 1) AddQuestProgress(QuestType.BRONZESTARS, 1f);
            if (stars >= 2) AddQuestProgress(QuestType.SILVERSTARS, 1f);
            if (stars >= 3) AddQuestProgress(QuestType.GOLDSTARS, 1f);
            if (newRecord) AddQuestProgress(QuestType.RECORDS, 1f);
            AddQuestProgress(QuestType.LEVELS, 1f);
            AddQuestProgress(QuestType.WORLDLEVEL, 1f);
            AddQuestProgress(QuestType.TARGETLEVEL, 1f);
            AddQuestProgress(QuestType.RELATIVE_LOCKED_LEVEL, 1f);
        }
        else if (IsDailyMode)
        {
            AddQuestProgress(QuestType.DC, 1f);
            AddQuestProgress(QuestType.DCDISTANCE, FurthestDistance);
        }

        if (gold > 0)
        {
            PlayerData.Currencies.AddGold(gold, "Race", Game.GetGameModeString(), string.Empty, true, false);
            AddQuestProgress(QuestType.GOLD, gold);
        }
        AddQuestProgress(QuestType.STUNTS, scoreManager.FrontFlips + scoreManager.BackFlips);
        AddQuestProgress(QuestType.FRONTFLIPS, scoreManager.FrontFlips);
        AddQuestProgress(QuestType.BACKFLIPS, scoreManager.BackFlips);
        AddQuestProgress(QuestType.RIDE, 1f);
        AddQuestProgress(QuestType.CHARACTER, 1f);
        return newRecord;
    }

    private static void AddQuestProgress(QuestType type, float amount)
    {
        if (amount > 0f && GameController.QuestManager != null)
        {
            GameController.QuestManager.AddProgressForType(type, amount);
        }
    }
}
