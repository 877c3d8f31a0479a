// The race and its screens through the game's own classes on the frame loop, and the rules they rest on: the
// selection's start button loads the race scene, the race runs on the rider's inputs through its checkpoints to the
// finish or a game over, and the game records what it gives.
using System;
using System.Linq;
using System.Reflection;
using TSGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public abstract class RaceTest : GameTest
{
	protected static LevelManager Race => SingleSceneSingleton<LevelManager>.Instance;
	protected static PlayerData Player => GameController.PlayerData;
	protected static GameController Game => Singleton<GameController>.Instance;
	protected static Vector3 Rider => Race.PhysicalPlayer.transform.position;
	protected TSNavigationController nav;
	protected GameHUDViewController hud;
	protected SelectionViewController selection;

	protected T Top<T>() where T : class => nav == null ? null : nav.TopViewController as T;

	// The engine's part: the root objects of each scene (views a scene holds hidden start inactive), then the boot.
	protected RaceTest()
	{
		SceneManager.SceneContent["LaunchScene"] = () =>
		{
			new GameObject("Main Camera").AddComponent<AudioListener>();
			new GameObject("GameController").AddComponent<GameController>();
		};
		SceneManager.SceneContent["LoadingScreen"] = () => new GameObject("LoadSceneLoader").AddComponent<LoadSceneLoader>();
		foreach (string scene in new[] { "GameTest", "GameEndless", "GameUserCreated", "LevelEditor" })
			SceneManager.SceneContent[scene] = () =>
			{
				if (scene == "LevelEditor")
				{
					new GameObject("Manipulator").AddComponent<Manipulator>();
					new GameObject("LevelEditorBounds").AddComponent<LevelEditorBounds>();
					new GameObject("LevelEditorCamera").AddComponent<LevelEditorCamera>();
				}
				new GameObject("RewardManager").AddComponent<RewardManager>();
				new GameObject("BackgroundCamera").AddComponent<BackgroundCamera>(); // of the background scene
				new GameObject("TrackManager").AddComponent<TrackManager>();
				new GameObject("LevelManager").AddComponent<LevelManager>().transform.Find("mainCamera").gameObject.AddComponent<MainCamera>();
				hud = new GameObject("GameHUD").AddComponent<GameHUDViewController>();
				hud.gameObject.AddComponent<CanvasGroup>();
				foreach (Transform child in hud.transform)
					if (child.GetComponent<TSViewController>() != null) child.gameObject.SetActive(false);
				nav = new GameObject("HUDNavigation").AddComponent<TSNavigationController>();
				nav.rootViewController = hud;
			};
		SceneManager.LoadScene("LaunchScene");
		Assert.True(EngineLoop.RunUntil(() => Player != null && GameController.QuestManager != null, 600));
		Player.didPlayTutorial = true;
		Player.SelectedWorldIndex = 1;
		Player.selectedLevelIndex = 1;
		Player.Achievements.SetAchievementProgress(AchievementIdentifier.Tutorialcomplete, 100); // paid out when it ended
		// The menu's GUI scene holds the selection screen on the menu's navigation, and the menu's reward manager.
		SceneManager.SceneContent["GUI"] = () =>
		{
			new GameObject("RewardManager").AddComponent<RewardManager>();
			selection = new GameObject("Selection").AddComponent<SelectionViewController>();
			// The table's selection screen is this one, as the scene wires it; its placeholder (and that one's stats bar) goes.
			UnityEngine.Object.DestroyImmediate(Child<SelectionViewController>(selection.tableView, "selectionViewController").gameObject);
			Wire(selection.tableView, "selectionViewController", selection);
			new GameObject("MenuNavigation").AddComponent<TSNavigationController>().rootViewController = selection;
		};
		SceneManager.LoadScene("GUI", LoadSceneMode.Additive);
		EngineLoop.Step(2);
	}

	protected static void Setting(string key, string value) => GameController.DataSheet.Settings.data.Find(s => s.key == key).value = value;

	// What the scene or prefab would have wired into a serialized field.
	protected static T Wire<T>(T target, string field, object value)
	{
		typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		return target;
	}

	protected static T Child<T>(Component parent, string name) => parent.transform.Find(name).GetComponent<T>();

	// The selection screen and its start controller (the menu's GUI scene).
	protected SelectionStartController StartButton(LevelSelectionType type)
	{
		var start = Child<SelectionStartController>(selection, "selectionStartController");
		start.UpdateDisplay(type, false);
		return start;
	}

	// From the selection's start button past the powerup screen to a running race.
	protected void StartRace()
	{
		StartButton(LevelSelectionType.Normal).OnStartLevelButtonNormalClicked();
		Assert.True(EngineLoop.RunUntil(() => Top<PowerupViewController>() != null, 600));
		Top<PowerupViewController>().OnContinueButtonClick();
		Assert.True(EngineLoop.RunUntil(() => Race.GameState == GameState.Playing, 600));
	}

	// A half turn held and let go: the rider lands on its head.
	protected void Crash()
	{
		hud.OnButtonRotateRight(true);
		EngineLoop.Step(30);
		hud.OnButtonRotateRight(false);
		EngineLoop.Step(1);
	}

	protected bool RideUntil(Func<bool> done, int frames = 3000)
	{
		hud.OnButtonMoveRight(true);
		return EngineLoop.RunUntil(done, frames);
	}
}

public class RaceTests : RaceTest
{
	[Fact]
	public void ForcedTryOutReadsTheFemaleKeyThenTheStartLoadsTheRace()
	{
		Player.CharacterUnlocks.UnlockCharacter("CH_Girl", "test", "test");
		Player.CharacterSkinSelections.mainSelectedSkin.identifier = "CH_Girl";
		Player.NumberOfTimesStartedNormalRace = 4;
		Setting("forced_recommended_ride_or_character_female", "RI_SuperheroMan_Skin01");
		var start = StartButton(LevelSelectionType.Normal);

		start.OnStartLevelButtonNormalClicked();
		var offer = Child<TryOutRecommandedRideOrCharacterPopup>(selection, "tryOutRecommandedRideOrCharacterPopup");
		Assert.Equal(SelectionRecommendedDisplay.GetLocalizedName("RI_SuperheroMan_Skin01"), Child<Text>(offer, "textName").text);
		Assert.NotEqual(SelectionRecommendedDisplay.GetLocalizedName("RI_Quad"), Child<Text>(offer, "textName").text);
		Assert.Equal(4, Player.NumberOfTimesStartedNormalRace);

		EngineLoop.Step(30);
		offer.OnPress_Decline();
		Assert.Equal(GameMode.Normal, Game.GameMode);
		Assert.Equal(5, Player.NumberOfTimesStartedNormalRace);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "GameTest" && Race != null, 600));
		Assert.False(SceneManager.GetSceneByName("GUI").isLoaded);
	}

	[Fact]
	public void AcceptingTheForcedOfferTriesOutTheOfferedRideNotTheLevelsRecommendedOne()
	{
		Player.NumberOfTimesStartedNormalRace = 4;
		Assert.NotEqual("RI_Quad", GameController.DataSheet.Levels.GetRecommendedRideById(1));
		StartButton(LevelSelectionType.Normal).OnStartLevelButtonNormalClicked();
		EngineLoop.Step(2);

		Child<TryOutRecommandedRideOrCharacterPopup>(selection, "tryOutRecommandedRideOrCharacterPopup").OnPress_Accept();
		Assert.True(Player.HasUsedForcedTryoutToday);
		Assert.Equal("RI_Quad", Player.TryOuts.CurrentTryingOutIdentifier);
		Assert.Equal("RI_Quad", Player.RideSkinSelections.mainSelectedSkin.identifier);
	}

	[Fact]
	public void NormalRaceRunsFromStartThroughTheCheckpointToTheFinishAndIsRecorded()
	{
		long gold = Player.Currencies.currencyData.goldAmount;
		int experience = (int)Player.Experience.experienceData.experience;
		StartRace();
		string checkpoint = null;
		Assert.True(RideUntil(() => (checkpoint ??= Race.currentCheckpointIdentifier) != null && Top<ResultsViewController>() != null));
		EngineLoop.Step(2);

		Assert.Equal("0-3", checkpoint);
		Assert.InRange(Race.FurthestDistance, 99f, 101f);
		Assert.Equal(Race.GameTime, Player.LevelScores.GetLevelFastestTimeById(1));
		Assert.Equal(3, Player.LevelScores.GetTotalLevelStars());
		Assert.Equal(gold + 50 + 75 + 100, Player.Currencies.currencyData.goldAmount);
		Assert.Equal(experience + 10 + 15 + 25, (int)Player.Experience.experienceData.experience);
		// The save is written on a worker thread: wait for the file to hold the race's time.
		bool Saved()
		{
			try { return JsonUtility.FromJson<PlayerData>(IOUtil.LoadText("playerdata")).LevelScores.GetLevelFastestTimeById(1) == Race.GameTime; }
			catch (Exception) { return false; } // read while being written
		}
		Assert.True(EngineLoop.RunUntil(Saved, 120));
	}

	[Fact]
	public void HudButtonsDriveTheRiderAndTheGoldLabelShowsTheRacesGold()
	{
		StartRace();
		float x = Rider.x;
		RideUntil(() => false, 60);
		hud.OnButtonMoveRight(false);
		Assert.True(Rider.x > x + 2f);

		hud.OnButtonRotateRight(true);
		EngineLoop.Step(60);
		hud.OnButtonRotateRight(false);
		EngineLoop.Step(1);
		Assert.Equal(1, Race.scoreManager.FrontFlips);
		Assert.Equal("FRONT FLIP", Child<Text>(hud, "textObstacleBonus").text);
		EngineLoop.Step(150);
		Assert.Equal(10, Race.scoreManager.Gold);
		Assert.Equal("10", Child<Text>(hud, "textGoldAmount").text);
	}

	[Fact]
	public void CrashShowsGameOverAndRetryToCheckpointResumesThere()
	{
		long diamonds = Player.Currencies.currencyData.diamondAmount;
		StartRace();
		Assert.True(RideUntil(() => Race.currentCheckpointIdentifier != null));
		float checkpointX = Rider.x;
		Crash();
		var gameOver = Top<GameOverNoLivesViewController>();
		Assert.NotNull(gameOver);
		Assert.Equal(GameOverReason.HitHead, Race.GameOverReason);

		gameOver.OnRetryToCheckpointUsingDiamonds();
		gameOver.OnRetryToCheckpointUsingDiamonds(); // a second tap while the view goes away
		Assert.True(EngineLoop.RunUntil(() => Top<PowerupViewController>() != null, 600));
		Top<PowerupViewController>().OnContinueButtonClick();
		Assert.True(EngineLoop.RunUntil(() => Race.GameState == GameState.Playing, 600));
		Assert.InRange(Rider.x, checkpointX - 2f, checkpointX + 0.5f);
		Assert.Equal(1, Race.RetriesFromCheckpoint);
		Assert.Equal(diamonds, Player.Currencies.currencyData.diamondAmount);
	}

	[Fact]
	public void TheFreeTurboIsUsedFromTheHudAndCountedDown()
	{
		Assert.Equal(1, Player.Powerups.GetPowerupCount("PU_SuperTurbo"));
		Assert.Equal("PU_SuperTurbo", Player.Powerups.GetSelectedPowerupIdentifier());
		StartRace();
		hud.OnButtonPowerupPress(true);
		EngineLoop.Step(2);
		Assert.Equal(0, Player.Powerups.GetPowerupCount("PU_SuperTurbo"));
		Assert.Equal(1.5f, Race.PhysicalPlayer.SpeedMultiplier);
		EngineLoop.Step(320);
		Assert.Equal(1f, Race.PhysicalPlayer.SpeedMultiplier);

		// A retry during the 15 s cooldown ends it.
		Crash();
		Top<GameOverNoLivesViewController>().OnRetryButtonClick();
		Resume();
		Assert.Equal(0f, Child<Image>(hud, "imagePowerupCooldown").fillAmount);
	}

	// Past the game over's retry and the powerup screen back to a running race.
	void Resume()
	{
		Assert.True(EngineLoop.RunUntil(() => Top<PowerupViewController>() != null, 600));
		Top<PowerupViewController>().OnContinueButtonClick();
		Assert.True(EngineLoop.RunUntil(() => Race.GameState == GameState.Playing, 600));
	}

	[Fact]
	public void CheckpointsFollowTheirOrderAndTheThirdCrashAtOneOffersTheNext()
	{
		long diamonds = Player.Currencies.currencyData.diamondAmount;
		StartRace();
		var tracks = SingleSceneSingleton<TrackManager>.Instance;
		Assert.Equal("0-3", tracks.GetNextCheckPointIdentifier(null));
		Assert.Equal("0-6", tracks.GetNextCheckPointIdentifier("0-3"));
		Assert.Equal("0-6", tracks.GetNextCheckPointIdentifier("0-6"));
		Assert.True(RideUntil(() => Race.currentCheckpointIdentifier != null));

		for (int crash = 1; crash <= 3; crash++)
		{
			Crash();
			Assert.Equal(crash == 3, Race.needToSkipCheckpoint);
			Assert.Equal(crash == 3, Child<Text>(Top<GameOverNoLivesViewController>(), "restartFromNextCheckpoint").gameObject.activeSelf);
			Top<GameOverNoLivesViewController>().OnRetryToCheckpointUsingDiamonds();
			Resume();
		}
		Assert.Equal("0-6", Race.currentCheckpointIdentifier);
		Assert.Equal(tracks.GetStartingPosition("0-6").x, Rider.x, 3);
		Assert.Equal(diamonds - 2 * 5, Player.Currencies.currencyData.diamondAmount); // the first restart is free
	}

	[Fact]
	public void AShieldTakesOneCrashAndADeathTriggerEndsTheRaceBelowTheLevel()
	{
		Player.Powerups.AddPowerupCount("PU_Shield", 1, "test");
		StartRace();
		Assert.True(Race.OnPowerupUsed("PU_Shield"));
		Assert.Equal(0, Player.Powerups.GetPowerupCount("PU_Shield"));
		Crash();
		Assert.Equal(GameState.Playing, Race.GameState);
		Assert.False(Race.ShieldIsActive);
		Crash();
		Assert.Equal(GameOverReason.HitHead, Race.GameOverReason);

		Top<GameOverNoLivesViewController>().OnRetryButtonClick();
		Resume();
		Assert.InRange(Rider.x, -1f, 1f);
		new GameObject("Pit").AddComponent<DeathTrigger>().transform.position = new Vector3(20f, 0f, 0f);
		Assert.True(RideUntil(() => Race.GameState != GameState.Playing, 300));
		Assert.Equal(GameOverReason.BelowLevel, Race.GameOverReason);
		Assert.NotNull(Top<GameOverNoLivesViewController>());
	}

	[Fact]
	public void StarsFollowTheLevelsTimesAndOnlyNewlyEarnedStarsPay()
	{
		DataRewardsModel rewards = GameController.DataSheet.Rewards; // level 1: 60, 45 and 30 s; user levels 120, 90 and 60 s
		Assert.Equal(new[] { 3, 2, 2, 1, 1, 0 }, new[] { 30f, 30.5f, 45f, 45.5f, 60f, 60.5f }.Select(t => rewards.GetStarsRewarded(GameMode.Normal, t)));
		Assert.Equal(2, rewards.GetStarsRewarded(GameMode.UserCreated, 90f));
		Player.LevelScores.SetLevelResult(1, 0, 40f, false);
		long gold = Player.Currencies.currencyData.goldAmount;
		int experience = (int)Player.Experience.experienceData.experience;

		StartRace();
		Assert.True(RideUntil(() => Top<ResultsViewController>() != null));
		Assert.Equal(gold + 100, Player.Currencies.currencyData.goldAmount);
		Assert.Equal(experience + 25, (int)Player.Experience.experienceData.experience);
		Assert.True(Top<ResultsViewController>().transform.Find("objectHighScore").gameObject.activeSelf);
	}

	[Fact]
	public void ARunCountsOnceForTheVipPromoAndEachSuperheroPickSpendsAFreeTrial()
	{
		FieldInfo played = typeof(VIPPromotionData).GetField("gamesPlayedSinceLastPopup", BindingFlags.NonPublic | BindingFlags.Static);
		int playedBefore = (int)played.GetValue(null);
		long diamonds = Player.Currencies.currencyData.diamondAmount;
		StartButton(LevelSelectionType.Normal).OnStartLevelButtonNormalClicked();
		Assert.True(EngineLoop.RunUntil(() => Top<PowerupViewController>() != null, 600));
		var tile = new GameObject("SuperheroTile");
		tile.SetActive(false);
		tile.transform.SetParent(Top<PowerupViewController>().transform, false);
		Wire(tile.AddComponent<PowerupContainer>(), "powerupType", PowerupType.SuperHero);
		tile.SetActive(true);

		for (int pick = 1; pick <= 3; pick++)
		{
			Assert.True(tile.transform.Find("buyWithDiamondsContainer").gameObject.activeSelf);
			tile.GetComponent<PowerupContainer>().OnPress_BuyWithDiamonds();
			Assert.True(Race.SuperHeroPowerupIsActive);
			Race.RestoreCharacterAndRide(); // the next race: its powerup screen shows the tile afresh
			tile.SetActive(false);
			tile.SetActive(true);
		}
		Assert.Equal(3, Player.PlayerSuperHeroPowerupSelection.TimesSelectedSuperHeroPowerup);
		Assert.False(SuperHeroPowerupSelectionData.AllowSelectSuperHero());
		Assert.Equal(diamonds - 3 * 2, Player.Currencies.currencyData.diamondAmount);
		Assert.False(tile.transform.Find("buyWithDiamondsContainer").gameObject.activeSelf);
		Assert.True(tile.transform.Find("buyIAPContainer").gameObject.activeSelf);

		Top<PowerupViewController>().OnContinueButtonClick();
		Assert.True(EngineLoop.RunUntil(() => Race.GameState == GameState.Playing, 600));
		Crash();
		Assert.Equal(playedBefore + 1, (int)played.GetValue(null));
		Top<GameOverNoLivesViewController>().OnRetryToCheckpointUsingDiamonds();
		Resume();
		Assert.True(RideUntil(() => Top<ResultsViewController>() != null));
		Assert.Equal(playedBefore + 1, (int)played.GetValue(null));
	}
}
