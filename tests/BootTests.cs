// The boot path and the menu's plumbing as the start runs them: the scenes of example/Scenes.cs, from ObbDownloader
// through LaunchScene into the main menu, scene switches through the loading screen, the settings, the popups
// and the UI widgets.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TSGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
	readonly GameServer server = GameServer.Start();

	public BootTests()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Scenes.Register();
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
	}

	// Frames with a little wall-clock time each, so the game's background work (file reads) can finish.
	static bool Run(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			EngineLoop.Step();
			Thread.Sleep(1);
		}
		return done();
	}

	static T Top<T>() where T : TSViewController
	{
		return UnityEngine.Object.FindObjectsOfType<TSNavigationController>().Select(n => n.TopViewController).OfType<T>().FirstOrDefault();
	}

	static T Live<T>() where T : MonoBehaviour => UnityEngine.Object.FindObjectOfType<T>();

	static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

	static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

	// The daily bonus screen's tiles, each as the one of its marks that is on: 0 received before, 1 today, 2 to come.
	static int[] DailyBonusDays() => Field<DailyBonusGridCell[]>(Top<MultipleRewardsViewController>(), "dailyBonusGridCells").Select(cell => Array.FindIndex(
		new[] { "receivedInPastObjects", "receivedTodayObjects", "notReceivedObjects" }, marks => Field<GameObject[]>(cell, marks)[0].activeSelf)).ToArray();

	// The amounts on the reward screen's panels.
	static string[] RewardValues() => Top<MultipleRewardsViewController>().GetComponentsInChildren<UnityEngine.UI.Text>()
		.Where(text => text.name == "textRewardValue" && text.text != "").Select(text => text.text).ToArray();

	// A new player's first start: the expansion file is there, the menu opens on the tutorial's screen.
	static void BootToTutorial()
	{
		Scenes.InstallExpansionFile();
		SceneManager.LoadScene(Scenes.First);
		Assert.True(Run(() => Top<TutorialViewController>() != null && !Loaded(Constants.C_SCENE_LAUNCHSCENE)));
	}

	// The player skips the tutorial (yes in its popup); the menu opens anew on the main menu.
	static void SkipTutorial()
	{
		Live<TutorialViewController>().OnSkipTutorialButtonClick();
		Live<PopupViewController>().OnYes();
		Assert.True(Run(() => Top<MainMenuViewController>() != null && !Loaded(LoadSceneLoader.LoadingSceneName)));
		Live<PopupViewController>()?.OnNo();
	}

	[Fact]
	public void BootGateOpensLaunchSceneOnlyWithTheExpansionFile()
	{
		// Without the file the downloader polls for it for 30 s (quarter-second frames here), then quits.
		EngineLoop.FrameTime = 0.25f;
		SceneManager.LoadScene(Scenes.First);
		Assert.True(Run(() => Application.QuitCalled, 200));
		Assert.False(Loaded(Constants.C_SCENE_LAUNCHSCENE));

		EngineLoop.Reset();
		Scenes.Register();
		Scenes.InstallExpansionFile();
		SceneManager.LoadScene(Scenes.First);
		Assert.True(Run(() => Loaded(Constants.C_SCENE_LAUNCHSCENE)));
		Assert.NotNull(Live<GameController>());
		Assert.NotNull(Live<ObbDownloader>());
		Assert.False(Application.QuitCalled);
	}

	[Fact]
	public void SceneSwitchGoesThroughTheLoadingScreenToTheRace()
	{
		BootToTutorial();
		Singleton<GameController>.Instance.LoadGameScene(true, true);
		Assert.True(Run(() => Loaded(LoadSceneLoader.LoadingSceneName)));
		Assert.True(LoadSceneLoader.IsLoadingFromOtherScene);

		Assert.True(Run(() => Top<PowerupViewController>() != null && !Loaded(LoadSceneLoader.LoadingSceneName)));
		Assert.Equal(Constants.C_SCENE_GAMETEST, SceneManager.GetActiveScene().name);
		Assert.False(Loaded(Constants.C_SCENE_MAINMENU));
		Assert.False(Loaded(Constants.C_SCENE_LEVELSELECTION));
		Assert.True(Loaded("PopupScene"));
		// The world's background: a new player's world (0) is picked at random and kept.
		Assert.True(Loaded("GameBackground_World_" + GameController.PlayerData.SelectedWorldIndex));
		Assert.False(LoadSceneLoader.IsLoadingFromOtherScene);
		Assert.Equal(60, Application.targetFrameRate);
	}

	[Fact]
	public void MainMenuOpensAfterTheTutorialAndItsButtonsOpenTheirScreens()
	{
		BootToTutorial();
		Assert.False(GameController.PlayerData.didPlayTutorial);
		SkipTutorial();
		Assert.True(GameController.PlayerData.didPlayTutorial);
		Assert.Contains("\"didPlayTutorial\":true", File.ReadAllText(Path.Combine(DataPath, "playerdata.txt")));

		var menu = Top<MainMenuViewController>();
		menu.OnShopButtonClick();
		Assert.True(Run(() => Top<StoreViewController>() != null, 5));
		Top<StoreViewController>().Back();
		Assert.True(Run(() => Top<MainMenuViewController>() != null, 5));

		menu.OnPlayButtonClick();
		Assert.NotNull(Top<LevelSelectionViewController>());
		Top<LevelSelectionViewController>().OnLevelButtonClick(1);
		Assert.NotNull(Top<SelectionViewController>());
		Assert.Equal(LevelSelectionType.Normal, Top<SelectionViewController>().SelectedLevelType);
		Assert.Equal(1, GameController.PlayerData.selectedLevelIndex);
	}

	[Fact]
	public void TheWorldMapShownAfterAHideThatWaitedForItsScenesStaysShown()
	{
		BootToTutorial();
		var game = Singleton<GameController>.Instance;
		SceneManager.UnloadSceneAsync(Constants.C_SCENE_LEVELSELECTION_WORLD_2);
		Assert.True(Run(() => SceneContainerObject.GetReference(Constants.C_SCENE_LEVELSELECTION_WORLD_2) == null, 10));
		game.HideWorldmapView(); // waits for world 2's scene
		SceneManager.LoadScene(Constants.C_SCENE_LEVELSELECTION_WORLD_2, LoadSceneMode.Additive);
		Assert.True(Run(() => SceneContainerObject.GetReference(Constants.C_SCENE_LEVELSELECTION_WORLD_2) != null, 5));
		game.ShowWorldmapView();
		Run(() => false, 60);
		Assert.True(game.IsShowingWorldMap);
		Assert.True(SceneContainerObject.GetReference(Constants.C_SCENE_LEVELSELECTION).activeSelf);
	}

	[Fact]
	public void BackFromARideTryOutTheMenuOpensTheRideSelection()
	{
		BootToTutorial();
		SkipTutorial();
		GameController.PlayerData.TryOuts.TryOutIdentifier("RI_Bike", "RI_Quad");
		Singleton<GameController>.Instance.LoadMainMenuScene(false, true);
		GameController.PlayerData.TryOuts.FinishCurrentTryOut();
		Assert.True(Run(() => Loaded(LoadSceneLoader.LoadingSceneName)));
		Assert.True(Run(() => Top<SelectionViewController>() != null && !Loaded(LoadSceneLoader.LoadingSceneName)));
		Assert.Equal(SelectionType.Ride, Top<SelectionViewController>().SelectionType);
	}

	[Fact]
	public void DailyBonusScreenShowsTodayAndTheDaysBeforeAsReceived()
	{
		BootToTutorial();
		Assert.Equal(new[] { 1, 2, 2, 2, 2, 2, 2 }, DailyBonusDays());
		Assert.Equal(new[] { "100", "10" }, RewardValues()); // day 1: gold, xp

		SkipTutorial();
		GameController.PlayerData.DailyLogins.dailyLoginData.dailyLoginCount = 2;
		GameController.PlayerData.CooldownTimes.SetCooldown("dailylogin", DateTime.Now.AddDays(-1));
		Top<MainMenuViewController>().CheckDailyLogin();
		Assert.True(Run(() => Top<MultipleRewardsViewController>() != null, 5));
		Assert.Equal(new[] { 0, 0, 1, 2, 2, 2, 2 }, DailyBonusDays());
		Assert.Equal(new[] { "300", "5", "30" }, RewardValues()); // day 3: gold, diamonds, xp
	}

	[Fact]
	public void FacebookConnectPreviewShowsTheConnectRewards()
	{
		BootToTutorial();
		Live<TutorialViewController>().OnSkipTutorialButtonClick();
		Live<PopupViewController>().OnYes();
		Assert.True(Run(() => Live<FacebookConnectRewardsPopupController>() != null));
		Assert.Equal(new[] { "500", "20" }, Live<FacebookConnectRewardsPopupController>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => t != ""));
	}

	[Fact]
	public void SettingsApplyAndSaveTheChangedVolume()
	{
		BootToTutorial();
		SkipTutorial();
		Top<MainMenuViewController>().OnSettingsButtonClick();
		var settings = Top<SettingsViewController>();
		Assert.NotNull(settings);

		settings.OnMusicVolumeSliderValueChanged(0.25f);
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));
		settings.Back();
		Assert.True(Run(() => Top<MainMenuViewController>() != null, 5));
		string saved = Path.Combine(DataPath, "playerdata.txt");
		Assert.True(Run(() => File.ReadAllText(saved).Contains("\"musicVolume\":0.25,")));

		// The next start applies the saved volume again.
		AudioController.SetCategoryVolume("Music", 1f);
		EngineLoop.Reset();
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		Assert.True(Run(() => GameController.PlayerData != null && AudioController.GetCategoryVolume("Music") == 0.25f));
	}

	[Fact]
	public void WidgetsFollowWhatIsSetAtRunTime()
	{
		// An underline made in the editor follows a label's new text: 4 letters of a 14 pt font, 7 each.
		var label = new GameObject("Label");
		label.SetActive(false);
		label.transform.SetParent(new GameObject("Canvas").AddComponent<Canvas>().transform, false);
		var text = label.AddComponent<UnityEngine.UI.Text>();
		var line = new GameObject("Underline").AddComponent<UnityEngine.UI.Image>();
		line.transform.SetParent(label.transform, false);
		var underline = label.AddComponent<UnderLine>();
		underline.Underline = true;
		typeof(UnderLine).GetField("textComponent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(underline, text);
		typeof(UnderLine).GetField("parentCanvas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(underline, label.GetComponentInParent<Canvas>());
		label.SetActive(true);
		text.text = "Play";
		EngineLoop.Step(1);
		Assert.Equal(28f, line.rectTransform.sizeDelta.x);

		// A digit's spacing follows its new sprite's layout width, also when the sprite is as wide as the last.
		var digit = new GameObject("Digit").AddComponent<NumberImage>();
		digit.SetSpriteNumber(new ImageNumberTimer.SpriteNumber { sprite = new Sprite { rect = new Rect(0, 0, 40, 60) }, layoutWidth = 30, number = 1 });
		digit.SetSpriteNumber(new ImageNumberTimer.SpriteNumber { sprite = new Sprite { rect = new Rect(0, 0, 40, 60) }, layoutWidth = 36, number = 7 });
		Assert.Equal(36f, digit.GetLayoutWidth());

		// A panel shown again takes taps, also when its first frame comes after the whole 0.1 s fade.
		var panel = new GameObject("Panel");
		var group = panel.AddComponent<CanvasGroup>();
		var fade = panel.AddComponent<CanvasGroupUtil>();
		fade.Hide();
		Assert.True(Run(() => !panel.activeSelf, 30));
		EngineLoop.FrameTime = 0.25f;
		fade.Show();
		EngineLoop.Step(1);
		Assert.Equal(1f, group.alpha);
		Assert.True(group.blocksRaycasts);
	}

	[Fact]
	public void PopupShowsAndRunsTheCallbackOfTheChoice()
	{
		bool yes = false, no = false;
		PopupUtil.Show(PopupUtil.POPUP_ERROR_GENERIC, () => yes = true, () => no = true);
		Assert.True(no);

		no = false;
		SceneManager.LoadScene("PopupScene");
		PopupUtil.Show(PopupUtil.POPUP_ERROR_GENERIC, () => yes = true, () => no = true);
		var popup = Live<PopupViewController>();
		Assert.Equal(PopupUtil.POPUP_ERROR_GENERIC, popup.name);
		Assert.True(PopupUtil.IsShowingAnyPopup);
		popup.OnYes();
		Assert.True(yes);
		Assert.False(no);
		Assert.True(Run(() => Live<PopupViewController>() == null, 5));
		Assert.False(PopupUtil.IsShowingAnyPopup);
	}
}
