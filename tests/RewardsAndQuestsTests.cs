// The daily login bonus, daily quests, reward screens and the super prize, run from their entry points on a booted
// game, and the rules they rest on: the login day change and 7-day cycle, quest limits, reward amounts, cooldowns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardsAndQuestsTests : GameTest
{
	static PlayerData Player => GameController.PlayerData;
	static int Gold => Player.Currencies.currencyData.goldAmount;
	static int Diamonds => Player.Currencies.currencyData.diamondAmount;
	static int Xp => Player.Experience.experienceData.experience;

	// The engine's part: LaunchScene's GameController loads the data sheet and the player; the menu scenes hold the
	// reward manager and the popup controller. The player has finished the tutorial as Tutorial.HideStep ends it
	// (saving is refused before; that first save pays the tutorial achievement).
	static void Boot()
	{
		new GameObject("GameController").AddComponent<GameController>();
		Assert.True(EngineLoop.RunUntil(() => GameController.PlayerData != null, 300));
		new GameObject("RewardManager").AddComponent<RewardManager>();
		new GameObject("PopupController").AddComponent<PopupController>();
		Player.didPlayTutorial = true;
		Singleton<GameController>.Instance.SavePlayerData();
		EngineLoop.Step(2);
	}

	static bool PopupIsShown(string identifier) => SingleSceneSingleton<PopupController>.Instance.transform.Find(identifier) != null;

	static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

	static TSNavigationController Navigation(TSViewController root = null)
	{
		var navigation = new GameObject("GUI").AddComponent<TSNavigationController>();
		if (root != null)
		{
			root.transform.SetParent(navigation.transform);
			navigation.rootViewController = root;
		}
		EngineLoop.Step(2);
		return navigation;
	}

	// The main menu as the root of the GUI scene's navigation controller: showing it runs ViewDidAppear.
	static MainMenuViewController ShowMainMenu()
	{
		var menu = new GameObject("MainMenu").AddComponent<MainMenuViewController>();
		Navigation(menu);
		return menu;
	}

	static T Ui<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

	// The daily quest screen with three quest panels and five tickets, wired as its scene does, pushed on screen.
	static DailyQuestViewController ShowDailyQuests(out List<DailyQuestViewController.QuestPanel> panels, out List<DailyQuestViewController.TicketItem> tickets)
	{
		var view = new GameObject("DailyQuests").AddComponent<DailyQuestViewController>();
		panels = Enumerable.Range(0, 3).Select(_ => new DailyQuestViewController.QuestPanel
		{
			questPanelParentObj = new GameObject("Panel"), title = Ui<Text>(), description = Ui<Text>(), reward = Ui<Text>(), progressText = Ui<Text>(),
			mainBackground = Ui<Image>(), rewardBackground = Ui<Image>(), rewardImage = Ui<Image>(), progressbar = Ui<Image>(), claimButton = Ui<Button>(), replaceButton = Ui<Button>(),
		}).ToList();
		tickets = Enumerable.Range(0, 5).Select(_ => new DailyQuestViewController.TicketItem
		{
			ticketImage = Ui<Image>(), currentDayImage = Ui<Image>(), statusImage = Ui<Image>(), dateText = Ui<Text>(), todayText = Ui<Text>(),
		}).ToList();
		foreach (var (name, list) in new (string, object)[] { ("questPanels", panels), ("ticketItems", tickets) })
		{
			typeof(DailyQuestViewController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, list);
		}
		Navigation().PushViewController(view, false);
		EngineLoop.Step(1);
		return view;
	}

	static int Earned(QuestRewardType type) => type == QuestRewardType.DIAMONDS ? Diamonds : type == QuestRewardType.XP ? Xp : Gold;

	// Today's quests as a saved game holds them, each at slot = its position.
	static URQuestManager LoadQuests(int ticketsToday, int tickets, params string[] identifiers)
	{
		var save = new URQuestManagerSaveData { questsRenewedTimestamp = DateTime.UtcNow.Ticks, amountOfTicketsGatheredToday = ticketsToday,
			tickets = Enumerable.Repeat(new URQuestTicketSaveData(DateTime.UtcNow.AddDays(-1).Ticks, true), tickets).ToList() };
		for (int i = 0; i < identifiers.Length; i++)
		{
			save.quests.Add(new URQuestSaveData { identifier = identifiers[i], quantity = GameController.DataSheet.QuestModel.GetQuestById(identifiers[i]).quantity, slotIndex = i });
		}
		GameController.QuestManager.Load(save);
		return GameController.QuestManager;
	}

	// The answer SpilAds gives the view after an ad watched to its end (the Spil stand-in never has an ad).
	static void WatchRewardAd(DoubleRewardsView view) => typeof(DoubleRewardsView).GetMethod("OnWatchedVideoAd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { true });

	[Fact]
	public void DailyLoginGrantsTheDaysRewardOnceAndSchedulesTomorrowsReminder()
	{
		Boot();
		int gold = Gold;
		AndroidJavaObject.Calls.Clear();

		var menu = ShowMainMenu();

		Assert.Equal(1, Player.DailyLogins.DailyLoginCount);
		Assert.Equal(gold + 100, Gold);
		var scheduled = AndroidJavaObject.Calls.Single(c => c.Member == "ScheduleNotification");
		Assert.Equal(20, scheduled.Args[0]);
		Assert.InRange((int)scheduled.Args[8], 24 * 3600 - 5, 32 * 3600);

		menu.CheckDailyLogin();
		Assert.Equal(1, Player.DailyLogins.DailyLoginCount);
		Assert.Equal(gold + 100, Gold);
		Assert.Single(AndroidJavaObject.Calls, c => c.Member == "ScheduleNotification");
	}

	[Fact]
	public void LoginDaysAreWhole24HourPeriodsAndTheBonusCyclesEverySevenDays()
	{
		Boot();
		var menu = ShowMainMenu();
		var logins = Player.DailyLogins;
		void LoginAfter(TimeSpan since)
		{
			Player.CooldownTimes.SetCooldown("dailylogin", DateTime.Now - since);
			menu.CheckDailyLogin();
		}

		LoginAfter(TimeSpan.FromHours(23));
		Assert.Equal(1, logins.DailyLoginCount);

		int gold = Gold;
		Player.HasUsedForcedTryoutToday = true;
		LoginAfter(TimeSpan.FromHours(25));
		Assert.Equal(2, logins.DailyLoginCount);
		Assert.Equal(gold + 200, Gold);
		Assert.False(Player.HasUsedForcedTryoutToday);

		// Days missed in between count as one login: the cycle moves on by one day.
		LoginAfter(TimeSpan.FromDays(3));
		Assert.Equal(3, logins.DailyLoginCount);

		// Day 7 also hands out the next locked ride; day 8 starts the cycle again.
		logins.dailyLoginData.dailyLoginCount = 6;
		gold = Gold;
		int diamonds = Diamonds;
		LoginAfter(TimeSpan.FromDays(1));
		Assert.Equal(gold + 700, Gold);
		Assert.Equal(diamonds + 10, Diamonds);
		Assert.True(Player.RideUnlocks.HasUnlocked("RI_Quad"));
		gold = Gold;
		LoginAfter(TimeSpan.FromDays(1));
		Assert.Equal(8, logins.DailyLoginCount);
		Assert.Equal(gold + 100, Gold);
	}

	[Fact]
	public void CooldownsRunForTheirSheetTimeAndANewDayRestartsOnlyExpiredOffers()
	{
		Boot();
		var cooldowns = Player.CooldownTimes;
		cooldowns.SetCooldown("limited_offer_diamonds", DateTime.UtcNow.AddHours(-5));
		cooldowns.SetCooldown("limited_offer_pack_1", DateTime.UtcNow.AddHours(-1));
		Assert.False(cooldowns.IsOnCooldown("limited_offer_diamonds"));
		Assert.True(cooldowns.IsOnCooldown("limited_offer_pack_1"));

		ShowMainMenu();
		Assert.InRange(cooldowns.GetTimeLeftInSecondsOnCooldown("limited_offer_diamonds"), 4 * 3600 - 5, 4 * 3600);
		Assert.InRange(cooldowns.GetTimeLeftInSecondsOnCooldown("limited_offer_pack_1"), 3 * 3600 - 5, 3 * 3600);

		// A start in the future (the clock was set back) holds no cooldown; nor does one never started.
		cooldowns.SetCooldown("facebook_tease", DateTime.UtcNow.AddHours(1));
		Assert.False(cooldowns.IsOnCooldown("facebook_tease"));
		Assert.Equal(-1, cooldowns.GetTimeLeftInSecondsOnCooldown("facebook_tease"));
		Assert.False(cooldowns.IsOnCooldown("worldmap_pack_tease"));
	}

	[Fact]
	public void DailyQuestScreenShowsTheQuestsAndClaimsAndReplacesThem()
	{
		Boot();
		var manager = GameController.QuestManager;
		Assert.Equal(new[] { 0, 1, 2 }, manager.GetAllQuests().Select(q => q.SlotIndex).OrderBy(i => i));
		URQuest quest = manager.GetAllQuests().First(q => string.IsNullOrEmpty(q.ConditionIdentifier));
		manager.AddProgressForType(quest.QuestType, quest.Quantity);
		Assert.True(quest.IsCompleted);

		var view = ShowDailyQuests(out var panels, out var tickets);
		var panel = panels[quest.SlotIndex];
		Assert.Equal(quest.GetTitle(), panel.title.text);
		Assert.Equal(quest.RewardQuantity.ToString(), panel.reward.text);
		Assert.NotNull(panel.mainBackground.sprite);
		Assert.Same(panel.purpleMainBackground, panel.mainBackground.sprite);
		Assert.NotNull(tickets[0].statusImage.sprite);

		// Once its bar has filled, the completed quest turns orange and can be claimed; its ticket shows.
		EngineLoop.Step(150);
		Assert.True(tickets[0].ticketImage.gameObject.activeSelf);
		Assert.False(tickets[1].ticketImage.gameObject.activeSelf);
		Assert.Same(panel.orangeMainBackground, panel.mainBackground.sprite);
		Assert.True(panel.claimButton.gameObject.activeSelf);
		int before = Earned(quest.RewardType);
		view.OnClickedClaimQuestReward(quest.SlotIndex);
		Assert.Equal(before + quest.RewardQuantity, Earned(quest.RewardType));
		Assert.DoesNotContain(quest, manager.GetAllQuests());

		URQuest old = manager.GetAllQuests().First();
		view.OnClickedReplaceQuest(old.SlotIndex);
		PopupUtil.Close("PopupReplaceQuest", false, PopupActionType.Yes);
		URQuest swapped = manager.GetAllQuests().Single(q => q.SlotIndex == old.SlotIndex);
		Assert.NotEqual(old.Identifier, swapped.Identifier);
		Assert.Equal(swapped.GetTitle(), panels[old.SlotIndex].title.text);
		Assert.False(panels[old.SlotIndex].replaceButton.gameObject.activeSelf);
	}

	[Fact]
	public void QuestsCompleteOnceClaimOnceReplaceOncePerDayAndRestOnCooldown()
	{
		Boot();
		var manager = LoadQuests(2, 0, "dq_races", "dq_stunts", "dq_gold");
		URQuest races = manager.GetAllQuests()[0];

		manager.AddProgressForType(QuestType.RACES, 1);
		Assert.Equal(1f / 3, races.Progress, 4);
		Assert.False(manager.TryClaimQuestReward("dq_races"));
		manager.AddProgressForType(QuestType.RACES, 5);
		manager.AddProgressForType(QuestType.RACES, 1);
		Assert.Equal(1f, races.Progress);
		Assert.Single(manager.Tickets);

		// The day's third ticket was the last: a further completion earns none.
		manager.AddProgressForType(QuestType.GOLD, 500);
		Assert.True(manager.GetAllQuests()[2].IsCompleted);
		Assert.Single(manager.Tickets);

		Assert.True(manager.TryClaimQuestReward("dq_races"));
		Assert.False(manager.TryClaimQuestReward("dq_races"));
		Assert.Equal(2, manager.GetAllQuests().Count);

		// An unknown quest does not use up the day's one replacement; a second replacement is refused.
		Assert.False(manager.TryReplaceQuest("dq_unknown"));
		Assert.True(manager.TryReplaceQuest("dq_stunts"));
		URQuest swapped = manager.GetAllQuests()[0];
		Assert.Equal(("dq_stars", 1), (swapped.Identifier, swapped.SlotIndex));
		Assert.False(manager.TryReplaceQuest("dq_stars"));

		// A new day refills the claimed slot, not with the quest on cooldown, and allows a replacement again.
		Assert.False(manager.IsNewQuestDay());
		manager.SetNewDayValuesAndRenewQuests();
		Assert.Equal(("dq_stunts", 0), (manager.GetAllQuests()[2].Identifier, manager.GetAllQuests()[2].SlotIndex));
		Assert.True(manager.CanReplaceQuest());

		// A new day that clears the quests draws them all anew, still only those the player's rank allows.
		UnityEngine.Random.InitState(1);
		for (int day = 0; day < 10; day++)
		{
			manager.SetNewDayValuesAndRenewQuests(true);
			Assert.All(manager.GetAllQuests(), q => Assert.True(GameController.DataSheet.QuestModel.GetQuestById(q.Identifier).requiredRank <= Player.Experience.PlayerLevel, q.Identifier));
		}
	}

	[Fact]
	public void GrandPrizeChestNeedsFiveTicketsAndEachOpeningMovesToTheNextChest()
	{
		Boot();
		var manager = LoadQuests(0, 4, "dq_races");
		var view = ShowDailyQuests(out _, out _);
		int gold = Gold;

		view.OnClickedGrandPrizeButton();
		Assert.Equal(gold, Gold);
		manager.AddProgressForType(QuestType.RACES, 3);
		view.OnClickedGrandPrizeButton();
		EngineLoop.Step(2);

		Assert.Equal(gold + 500, Gold);
		Assert.Empty(manager.Tickets);
		Assert.Equal("SILVER", manager.GetCurrentGrandPrize().chestType);
		var rewards = GameController.Rewards;
		var chest = Field<SimpleChestRewardViewController>(rewards, "chestRewardScreen");
		Assert.Same(chest, Field<TSNavigationController>(rewards, "navigationController").TopViewController);
		Assert.Equal(TSLocalization.GetTranslation("chest_bronze_txt"), Field<Text>(chest, "textTitle").text);

		// The chest is opened before it can be left.
		chest.OnContinueClick();
		EngineLoop.Step(2);
		Assert.True(rewards.RewardScreenIsShowing);
		chest.OnOpenChestClick();
		EngineLoop.Step(90);
		chest.OnContinueClick();
		EngineLoop.Step(2);
		Assert.False(rewards.RewardScreenIsShowing);
	}

	[Fact]
	public void RewardManagerGrantsTheDataRewardAndShowsItsScreen()
	{
		Boot();
		var rewards = GameController.Rewards;
		var navigation = Field<TSNavigationController>(rewards, "navigationController");
		var screen = Field<MultipleRewardsViewController>(rewards, "rewardsScreen");
		int diamonds = Diamonds;
		bool closed = false;

		rewards.Reward(RewardSource.RewardDoubler, placement: "ad_watchToEarn_MainMenu", onDone: () => closed = true);
		EngineLoop.Step(2);

		Assert.Equal(diamonds + 5, Diamonds);
		Assert.Same(screen, navigation.TopViewController);
		Assert.True(rewards.RewardScreenIsShowing);
		screen.OnContinueClick();
		EngineLoop.Step(2);
		Assert.True(closed);
		Assert.False(rewards.RewardScreenIsShowing);
	}

	[Fact]
	public void RewardParticlesReachTheirTargetOnEveryPlay()
	{
		var emitter = new GameObject("CoinParticles").AddComponent<ParticleToTargetEmitter>();
		typeof(ParticleToTargetEmitter).GetField("curve", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(emitter, new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)));
		var wallet = new GameObject("GoldLabel").transform;
		wallet.position = new Vector3(5f, 3f, 0f);
		int arrived = 0;
		for (int play = 1; play <= 2; play++)
		{
			emitter.SetTarget(wallet, () => arrived++); // each Play with a new SetTarget, as the callback is used once
			emitter.Play();
			Assert.True(EngineLoop.RunUntil(() => arrived == play, 120));
			Assert.True(EngineLoop.RunUntil(() => Field<ParticleSystem>(emitter, "pSystem").GetParticles(new ParticleSystem.Particle[1]) == 0, 400)); // the run is over
		}
	}

	[Fact]
	public void ARewardIsDoubledOnceByAWatchedAdButAnAdPaidRewardIsNotOffered()
	{
		Boot();
		var rewards = GameController.Rewards;
		var doubler = Field<DoubleRewardsView>(Field<MultipleRewardsViewController>(rewards, "rewardsScreen"), "doubleRewardsView");
		int gold = Gold;

		rewards.Reward(RewardSource.DailyQuest, new DataReward { goldAmount = 100 }, "Daily Quest Main Menu");
		EngineLoop.Step(2);
		Assert.True(doubler.gameObject.activeSelf);
		WatchRewardAd(doubler);
		WatchRewardAd(doubler);
		Assert.Equal(gold + 200, Gold);

		Field<MultipleRewardsViewController>(rewards, "rewardsScreen").OnContinueClick();
		EngineLoop.Step(2);
		rewards.Reward(RewardSource.RewardDoubler, placement: "ad_watchToEarn_Selection");
		EngineLoop.Step(2);
		Assert.False(doubler.gameObject.activeSelf);
	}

	[Fact]
	public void SuperPrizeOpensAfterTheTargetPlayTime()
	{
		Boot();
		var prize = Singleton<SuperPrize>.Instance;
		var view = new GameObject("SuperPrize").AddComponent<SuperPrizeViewController>();
		view.Prepare("Menu");
		Navigation().PushViewController(view, false);
		int gold = Gold;

		view.OnOpenChestClick();
		Assert.Equal(gold, Gold);

		EngineLoop.FrameTime = 1f;
		Assert.True(EngineLoop.RunUntil(() => prize.IsSuperPrizeReady, 700));
		view.OnOpenChestClick();

		Assert.Equal(gold + 500, Gold);
		Assert.Equal(1, Player.Powerups.GetPowerupCount("PU_Shield"));
		Assert.False(prize.IsSuperPrizeReady);
		Assert.Equal(600f, prize.GetTimeLeftForPrize());
	}

	[Fact]
	public void PlayTimeForTheSuperPrizeIsDroppedAfterAnHourAway()
	{
		Boot();
		var model = Player.SuperPrize;
		model.lastSavedSPTimestamp = DateTime.Now.AddMinutes(-59).Ticks;
		model.AddTime(100);
		Assert.Equal(100f, model.SuperPrizeTime);
		model.lastSavedSPTimestamp = DateTime.Now.AddMinutes(-61).Ticks;
		model.AddTime(100);
		Assert.Equal(0f, model.SuperPrizeTime);
	}

	[Fact]
	public void OfferwallWithoutTheTapjoyServiceGrantsNothing()
	{
		Boot();
		int diamonds = Diamonds;
		var handler = new GameObject("Store").AddComponent<TapjoyOfferwallHandler>();
		GameObject overlay = handler.transform.Find("objectPurchasingOverlay").gameObject;

		handler.RequestAndOpenOfferwall("Store");
		Assert.True(overlay.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => PopupIsShown("error_generic"), 400));
		Assert.False(overlay.activeSelf);

		Singleton<TapjoyWrapper>.Instance.AddCachedTapjoyDiamondsToUphillRush();
		Assert.False(Singleton<TapjoyWrapper>.Instance.offerWallAvailable.value);
		Assert.Equal(0, Player.cachedAmountTapjoyDiamondsToReward);
		Assert.Equal(diamonds, Diamonds);
	}

	[Fact]
	public void FacebookLoginAnsweredCancelledLeavesThePlayerLoggedOutWithoutReward()
	{
		Boot();
		int gold = Gold, diamonds = Diamonds;
		var social = Singleton<SocialNetworkWrapper>.Instance;
		string answer = null;

		social.LoginToNetwork(TSSocialNetwork.Facebook, (success, error) => answer = success + " " + error);
		Assert.True(EngineLoop.RunUntil(() => answer != null, 60));
		EngineLoop.Step(2);

		Assert.Equal("False user_cancelled", answer);
		Assert.False(social.IsLoggedInToNetwork(TSSocialNetwork.Facebook) || social.IsLoggingInToNetwork(TSSocialNetwork.Facebook));
		Assert.True(string.IsNullOrEmpty(Player.LoginToken));
		Assert.False(PopupIsShown("social_logging_in") || PopupIsShown("facebook_login_failed"));
		Assert.Equal((gold, diamonds), (Gold, Diamonds));
	}

	[Fact]
	public void AchievementProgressIsKeptLocallyAndPaidOnceWhileGooglePlayIsSignedOut()
	{
		Boot();
		var achievements = Singleton<SocialAchievements>.Instance;
		int gold = Gold;

		achievements.SetAchievementProgress(AchievementIdentifier.FirstRide, 50);
		Assert.Equal(gold, Gold);
		achievements.SetAchievementProgress(AchievementIdentifier.FirstRide, 100);
		achievements.SetAchievementProgress(AchievementIdentifier.FirstRide, 100);
		Assert.True(Player.Achievements.DidCompleteAchievement(AchievementIdentifier.FirstRide));
		Assert.Equal(gold + 250, Gold);

		bool? loaded = null;
		achievements.LoadAchievements(ok => loaded = ok);
		Assert.True(EngineLoop.RunUntil(() => loaded.HasValue, 60));
		Assert.False(loaded.Value);
		Assert.True(Player.didAttemptAuthentication);
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void NotificationsAreHandedToTheJavaPluginByTheirIds()
	{
		AndroidJavaObject.Calls.Clear();
		Boot();
		const string plugin = "com.solnenix.localnotifications.LocalNotifications";
		Assert.Contains(AndroidJavaObject.Calls, c => c.ClassName == plugin && c.IsStatic && c.Member == "start");
		Assert.Equal(Enumerable.Range(4, 8), AndroidJavaObject.Calls.Where(c => c.Member == "CancelScheduledNotification").Select(c => (int)c.Args[0]));

		// Leaving the game reminds of tomorrow's new quests (no quest is waiting to be claimed).
		AndroidJavaObject.Calls.Clear();
		Application.Quit();
		var calls = AndroidJavaObject.Calls.Where(c => c.ClassName == plugin + ".instance").ToList();
		Assert.Equal(new[] { "CancelScheduledNotification 22", "CancelScheduledNotification 21", "CancelScheduledNotification 21", "ScheduleNotification 21" },
			calls.Select(c => c.Member + " " + c.Args[0]));
		Assert.Equal(TSLocalization.GetTranslation("daily_quest_title"), calls[3].Args[1]);
		Assert.InRange((int)calls[3].Args[8], 24 * 3600 - 5, 32 * 3600);
	}

	[Fact]
	public void AnalyticsEventsAreLoggedCheatsNeedTheConsoleAndCheatingIsReported()
	{
		var log = new System.IO.StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			FabricEvents.LogTryoutRide("RI_Quad");
			FabricEvents.LogStartedLevelFromMenu(GameMode.Normal);
			new GameObject("HackDetector").AddComponent<HackDetector>().SpeedHackDetected();
		}
		finally { Console.SetOut(console); }
		Assert.Contains("Answers: TryOutRide {name=RI_Quad}", log.ToString());
		Assert.Contains("Answers: Started Level Type From Menu {type=Normal}", log.ToString());
		Assert.Contains("Error: CHEATER: SpeedHackDetected", log.ToString());

		// The console's cheats: a star count held only while the console exists; the score forced onto a normal race's HUD.
		UphillRushConsoleCommands.StarCountCheatValue = 3;
		Assert.Equal(0, UphillRushConsoleCommands.StarCountCheatValue);
		new GameObject("Console").AddComponent<Opencoding.Console.DebugConsole>();
		UphillRushConsoleCommands.StarCountCheatValue = 3;
		Assert.Equal(3, UphillRushConsoleCommands.StarCountCheatValue);
		UphillRushConsoleCommands.StarCountCheatValue = 0;

		Boot();
		new GameObject("LevelManager").AddComponent<LevelManager>();
		UphillRushConsoleCommands.CHEAT_SHOW_SCORE = CheatStatus.ForcedEnabled;
		var hud = new GameObject("HUD").AddComponent<GameHUDViewController>();
		EngineLoop.Step(2);
		UphillRushConsoleCommands.CHEAT_SHOW_SCORE = CheatStatus.DisableCheat;
		Text score = Field<Text>(hud, "textGameScore");
		Assert.True(score.gameObject.activeSelf);
		Assert.Equal("0 m", score.text);
	}

	[Fact]
	public void TheLeagueBadgeEnabledBeforeThePlayerHasLoadedShowsTheLeagueOnceItHas()
	{
		var go = new GameObject("LeagueBadge");
		go.SetActive(false);
		var badge = go.AddComponent<DailyChallengeLeagueSpriteChanger>();
		var bronze = new DailyChallengeSpritePair { League = DailyChallengeLeague.Bronze, sprite = new Sprite() };
		Field<List<DailyChallengeSpritePair>>(badge, "dailyChallengeLeagueSprites").Add(bronze);
		go.SetActive(true);
		EngineLoop.Step(2);
		new GameObject("GameController").AddComponent<GameController>();
		Assert.True(EngineLoop.RunUntil(() => GameController.PlayerData != null, 300));
		EngineLoop.Step(1);
		Assert.Same(bronze.sprite, Field<Image>(badge, "image").sprite);
	}

	[Fact]
	public void AHudStartedBeforeThePlayerHasLoadedSetsItselfUpOnceItHas()
	{
		new GameObject("LevelManager").AddComponent<LevelManager>();
		var hud = new GameObject("HUD").AddComponent<GameHUDViewController>();
		EngineLoop.Step(2);
		Boot();
		Assert.False(Field<GameObject>(hud, "airTimeScoreParent").activeSelf); // a normal race shows no air time score
		Assert.True(Field<GameObject>(hud, "turboButtonGameObject").activeSelf);
	}
}
