// The game's data and save: session control, the player's save and its server sync, the tuning data,
// the currency wallet and localized labels, booted as the LaunchScene's GameController does; then the
// rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataAndSaveTests : GameTest
{
	GameServer server;

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		server?.Stop();
		base.Dispose();
	}

	void StartServer()
	{
		server = GameServer.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
	}

	// Frames run until done; real time passes too, for the files and the server's answers.
	static void Until(Func<bool> done)
	{
		Assert.True(EngineLoop.RunUntil(() => { if (done()) return true; Thread.Sleep(2); return false; }, 3000));
	}

	// The engine's part of a start: the LaunchScene's GameController loads the data sheet, then the save.
	static PlayerData Boot()
	{
		bool loaded = false;
		Action done = () => loaded = true;
		DataManager.OnUpdatedPlayerData += done;
		new GameObject("GameController").AddComponent<GameController>();
		Until(() => loaded);
		DataManager.OnUpdatedPlayerData -= done;
		return GameController.PlayerData;
	}

	// A player past the tutorial, whose tutorial achievement was paid out earlier: the game saves for them.
	static PlayerData PastTutorial(PlayerData player)
	{
		player.didPlayTutorial = true;
		player.Achievements.SetAchievementProgress(AchievementIdentifier.Tutorialcomplete, 100);
		return player;
	}

	static PlayerData Restart()
	{
		EngineLoop.Reset();
		return Boot();
	}

	// A call to the game server through the game's own request class, with the player's login token.
	static T Ask<T>(string route, HttpRequestMethod method, BaseRequest body) where T : class
	{
		var request = new WebRequest<T>(route, method, body, true);
		Until(request.IsDone);
		return request.GetResponse().content;
	}

	// The shipped data sheet as the publisher would put it online, under another version.
	static string Sheet(int version, string identifier, bool banners)
	{
		JObject sheet = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "DataSheet", "DataSheet.json")));
		sheet["versionNumber"] = version;
		sheet["identifier"] = identifier;
		sheet["settings"].First(s => (string)s["key"] == "ads_banner_enabled")["value"] = banners ? "true" : "false";
		return sheet.ToString();
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void SessionAppliesRemoteSettingsResetsOffersOnANewVersionAndPauses()
	{
		File.WriteAllText(Path.Combine(DataPath, "remotesettings.json"), "{\"NumberOfRacesUntilAdsAreEnabled\": 2, \"IAPPlayersAreAbleToSeeRewardAds\": false}");
		var saved = new PlayerData { starterPackGameVersion = "0.9", HasUsedFreeTurboThisGameversion = true };
		saved.lastBoughtOffersPerGameVersion.Add(3);
		File.WriteAllText(Path.Combine(DataPath, "playerdata.txt"), JsonUtility.ToJson(saved));
		PlayerData player = Boot();

		// The save was made by an older version: its offers start over and the free turbo is given again.
		Assert.Equal(Application.version, player.starterPackGameVersion);
		Assert.Empty(player.lastBoughtOffersPerGameVersion);
		Assert.True(player.CooldownTimes.IsOnCooldown("limited_offer_diamonds"));
		Assert.Equal(1, player.Powerups.GetPowerupCount("PU_SuperTurbo"));
		Assert.Equal("PU_SuperTurbo", player.Powerups.GetSelectedPowerupIdentifier());

		// Remote settings: interstitials from the 2nd race on, no reward ads for buyers.
		player.NumberOfTimesStartedAnyRace = 1;
		Assert.False(GameController.ShouldShowInterstitials);
		player.NumberOfTimesStartedAnyRace = 2;
		Assert.True(GameController.ShouldShowInterstitials);
		player.PurchasedAnyIAP = true;
		Assert.False(GameController.ShouldShowRewardAds);

		// Paused, game time stands still while play time goes on counting.
		GameController.PauseGame();
		float gameTime = Time.time;
		EngineLoop.Step(11 * 60);
		Assert.True(GameController.IsPaused);
		Assert.Equal(gameTime, Time.time);
		Assert.True(player.PlayerStatistics.totalPlayTime >= 10f);
		GameController.ResumeGame();
		EngineLoop.Step(1);
		Assert.True(Time.time > gameTime);
	}

	// A logged-in player past the tutorial, whose server copy another device saved (1000 gold, 300 experience).
	PlayerData LoggedInWithAnotherDevicesSave()
	{
		StartServer();
		PlayerData player = PastTutorial(Boot());
		player.SetLoginToken(Ask<SocialNetworkFacebook.LoginResponse>("login", HttpRequestMethod.POST, new LoginRequest { access_token = "fb-1" }).LoginToken);
		var otherDevice = new PlayerData();
		otherDevice.Currencies.currencyData.goldAmount = 1000;
		otherDevice.Experience.experienceData.experience = 300;
		Assert.True(Ask<BoolResponse>("playerdata/", HttpRequestMethod.POST, new PlayerDataUpdateRequest { json = JsonUtility.ToJson(otherDevice) }).data);
		return player;
	}

	[Fact]
	public void SaveSurvivesARestartAndIsMergedWithTheServerCopy()
	{
		PlayerData player = LoggedInWithAnotherDevicesSave();

		player.Currencies.AddGold(50, "race", "Results", saveAutomatically: false);
		player.CooldownTimes.SetCooldownUtcNow("limited_offer_pack_1");
		bool? synced = null;
		Singleton<GameController>.Instance.SavePlayerData(true, ok => synced = ok);
		Until(() => synced.HasValue);
		Assert.True(synced);

		// The server now holds the merge: its gold plus what was earned here, the higher experience, nothing pending.
		PlayerData stored = JsonUtility.FromJson<PlayerData>(Ask<StringResponse>("playerdata/", HttpRequestMethod.GET, null).data);
		Assert.Equal(1050, (int)stored.Currencies.currencyData.goldAmount);
		Assert.Equal(0, (int)stored.Currencies.currencyData.diffGoldSinceUpdate);
		Assert.Equal(300, (int)stored.Experience.experienceData.experience);

		PlayerData reloaded = Restart();
		Assert.Equal(1050, (int)reloaded.Currencies.currencyData.goldAmount);
		Assert.Equal(300, (int)reloaded.Experience.experienceData.experience);
		Assert.Equal(player.LoginToken, reloaded.LoginToken);
		Assert.True(reloaded.CooldownTimes.IsOnCooldown("limited_offer_pack_1"));
	}

	[Fact]
	public void ARewardGrantedWhileLoggedInAnnouncesTheAmountsTheSyncLeft()
	{
		LoggedInWithAnotherDevicesSave();

		var announced = new List<int>();
		PlayerCurrencyModel.OnUserCurrencyUpdateHandler listener = (gold, diamonds) => announced.Add(gold);
		PlayerCurrencyModel.onUserCurrencyDataUpdated += listener;
		new GameObject("RewardManager").AddComponent<RewardManager>().Reward(RewardSource.SuperPrize, new DataReward { goldAmount = 50 }, "test");
		Until(() => announced.Count == 2);
		PlayerCurrencyModel.onUserCurrencyDataUpdated -= listener;
		Assert.Equal(new[] { 1050, 1050 }, announced);
		Assert.Equal(1050, (int)GameController.PlayerData.Currencies.currencyData.goldAmount);
	}

	[Fact]
	public void TuningTablesLoadAndANewerOnlineSheetReplacesTheShippedOne()
	{
		Boot();
		// DataSheetManager's tables: the 8th login day gives day 1's reward again, from this game type's column.
		Assert.Equal(100, DataSheetManager.DailyBonusModel.GetDailyBonus(8).goldAmount);
		// DataManager's sheet, records by identifier.
		Assert.Equal(50, GameController.DataSheet.Rewards.GetById("level_star1_reward").rewardData.goldAmount);
		Assert.Equal(TimeSpan.FromHours(4), GameController.DataSheet.CooldownTimes.GetTimeById("limited_offer_diamonds"));
		Assert.False(GameController.ShouldShowBanners);

		// The next start finds a newer sheet online, takes it and keeps it for the start after, offline.
		StartServer();
		server.PutDataSheet(Sheet(2, "local", true));
		Restart();
		Until(() => GameController.DataSheet.versionNumber == 2);
		Assert.True(GameController.ShouldShowBanners);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Restart();
		Assert.Equal(2, GameController.DataSheet.versionNumber);
	}

	[Fact]
	public void GoldEarnedIsSavedAndSpendingBelowZeroIsRefused()
	{
		PlayerData player = PastTutorial(Boot());
		int start = player.Currencies.currencyData.goldAmount, told = -1;
		PlayerCurrencyModel.OnUserCurrencyUpdateHandler listener = (gold, diamonds) => told = gold;
		PlayerCurrencyModel.onUserCurrencyDataUpdated += listener;
		try
		{
			Assert.True(player.Currencies.AddGold(250, "race", "Results"));
			Until(() => told == start + 250);
			Assert.False(player.Currencies.AddGold(-(start + 251), "buy", "Store"));
			Assert.Equal(start + 250, (int)player.Currencies.currencyData.goldAmount);
		}
		finally { PlayerCurrencyModel.onUserCurrencyDataUpdated -= listener; }
		Assert.Equal(start + 250, (int)Restart().Currencies.currencyData.goldAmount);
	}

	[Fact]
	public void ALabelGetsItsEnglishText()
	{
		Text Label(string key, bool uppercase)
		{
			var label = new GameObject(key).AddComponent<TSLabelLocalization>();
			Set(label, "key", key);
			Set(label, "forceUppercase", uppercase);
			Set(label, "text", label.GetComponent<Text>());
			return label.GetComponent<Text>();
		}
		Text buy = Label("common_buy_btn", true), unknown = Label("no_such_key", false);
		EngineLoop.Step(1);
		Assert.Equal("BUY", buy.text);
		Assert.Equal("no_such_key", unknown.text);
	}

	[Fact]
	public void DataSheetLookupsAndTheirErrors()
	{
		RewardDataModel rewards = DataSheetManager.RewardDataModel;
		Assert.Equal(200, rewards.GetDataSheetRecord("day 2 reward").gold);
		Assert.Throws<InvalidCastException>(() => rewards.GetDataSheetRecord("Day 9 Reward"));
		Assert.Throws<KeyNotFoundException>(() => DataSheetManager.BalanceUpgradeModel.GetDataSheetRecord(BalanceUpgradeIdentifier.Level11));
		Assert.False(DataSheetManager.BalanceUpgradeModel.TryGetDataSheetRecord(BalanceUpgradeIdentifier.Level11, out _));
		RewardDataRecord record;
		Assert.False(rewards.TryGetDataSheetRecord("Day 9 Reward", out record));
		Assert.False(rewards.TryGetDataSheetRecord(RewardDataIdentifier.None, out record));
		Assert.True(rewards.TryGetDataSheetRecord("Day 3 Reward", out record) && record.diamonds == 5);
		// A reward row's rides and characters for the game type are prizes too.
		record = new RewardDataRecord(new RewardDataRecordRaw { identifier = "Day 2 Reward", trgold = 200, trrides = "RI_Quad", trcharacters = "CH_Girl" });
		record.ParseDataRaw();
		Assert.Equal("RI_Quad,CH_Girl", new DataReward(record).otherPrizes);

		// An empty or broken sheet is no sheet: a broken saved one leaves the shipped one in use; a broken save
		// gives a new player with the sheet's first ride and starting gold.
		Assert.Null(ParsedDataSheet.FromJson(" "));
		Assert.Null(ParsedDataSheet.FromJson("{\"versionNumber\": \"x\"}"));
		File.WriteAllText(Path.Combine(DataPath, "datasheet.txt"), "{ not a sheet");
		File.WriteAllText(Path.Combine(DataPath, "playerdata.txt"), "{\"Currencies\": [");
		PlayerData player = Boot();
		Assert.Equal("local", GameController.DataSheet.identifier);
		Assert.Equal(500, (int)player.Currencies.currencyData.goldAmount);
		Assert.True(player.RideUnlocks.HasUnlocked("RI_Bike"));

		// An online sheet under another identifier is fetched, but not taken when it is not newer.
		StartServer();
		server.PutDataSheet(Sheet(1, "other", true));
		bool? replaced = null;
		DataManager.Instance.RequestOnlineDataSheetVersion((version, identifier) => DataManager.Instance.RequestOnlineDataSheetDownload(ok => replaced = ok));
		Until(() => replaced.HasValue);
		Assert.False(replaced);
		Assert.Equal("local", GameController.DataSheet.identifier);
	}

	[Fact]
	public void CurrencyCannotGoBelowZero()
	{
		var wallet = new PlayerCurrencyModel();
		wallet.currencyData.diamondAmount = 10;
		Assert.False(wallet.AddDiamonds(-11, "buy", "Store", saveAutomatically: false));
		Assert.Equal(10, (int)wallet.currencyData.diamondAmount);
		Assert.True(wallet.AddDiamonds(-10, "buy", "Store", saveAutomatically: false));
		Assert.Equal(0, (int)wallet.currencyData.diamondAmount);
		Assert.Equal(-10, (int)wallet.currencyData.diffDiamondsSinceUpdate);
		Assert.False(wallet.HasEnoughDiamondsForValue(1));

		// More spent here than the server copy holds: the merge stops at zero.
		var serverCopy = new PlayerCurrencyModel();
		serverCopy.currencyData.diamondAmount = 4;
		Assert.Equal(0, (int)PlayerCurrencyModel.Merge(wallet, serverCopy).currencyData.diamondAmount);
	}

	[Fact]
	public void CooldownsRunForTheSheetsDurationAndEndWhenTheClockGoesBack()
	{
		PlayerCooldownTimesModel cooldowns = Boot().CooldownTimes;
		const string offer = "limited_offer_diamonds"; // 4 h in the sheet
		cooldowns.SetCooldown(offer, DateTime.UtcNow.AddHours(-1));
		Assert.True(cooldowns.IsOnCooldown(offer));
		Assert.InRange(cooldowns.GetTimeLeftInSecondsOnCooldown(offer), 3 * 3600 - 5, 3 * 3600);
		cooldowns.SetCooldown(offer, DateTime.UtcNow.AddHours(-4));
		Assert.False(cooldowns.IsOnCooldown(offer));
		Assert.Equal(-1, cooldowns.GetTimeLeftInSecondsOnCooldown(offer));
		cooldowns.SetCooldown(offer, DateTime.UtcNow.AddMinutes(10));
		Assert.False(cooldowns.IsOnCooldown(offer));
		Assert.Equal(-1, cooldowns.GetTimeLeftInSecondsOnCooldown(offer));

		// Not in the sheet: no duration, never running; never started: a stamp long ago.
		cooldowns.SetCooldownUtcNow("no_such_cooldown");
		Assert.False(cooldowns.IsOnCooldown("no_such_cooldown"));
		Assert.Equal(new DateTime(), cooldowns.GetTimeStamp("never_started"));
	}

	[Fact]
	public void MergedSavesKeepTheHigherOrLaterValues()
	{
		PlayerData local = new PlayerData(), serverCopy = new PlayerData();
		DateTime ten = new DateTime(2024, 1, 1, 10, 0, 0), tenFive = ten.AddMinutes(5);
		local.CooldownTimes.SetCooldown("limited_offer_diamonds", ten);
		serverCopy.CooldownTimes.SetCooldown("limited_offer_diamonds", tenFive);
		serverCopy.CooldownTimes.SetCooldown("facebook_tease", ten);
		PlayerCooldownTimesModel cooldowns = PlayerCooldownTimesModel.Merge(local.CooldownTimes, serverCopy.CooldownTimes);
		Assert.Equal(tenFive, cooldowns.GetTimeStamp("limited_offer_diamonds"));
		Assert.Equal(ten, cooldowns.GetTimeStamp("facebook_tease"));

		local.WorldmapUnlocks.UnlockLevel(2);
		serverCopy.WorldmapUnlocks.data.Add(new PlayerWorldmapUnlock(2, false, true));
		serverCopy.WorldmapUnlocks.UnlockLevel(3);
		PlayerWorldmapUnlocksModel map = PlayerWorldmapUnlocksModel.Merge(local.WorldmapUnlocks, serverCopy.WorldmapUnlocks);
		Assert.True(map.GetIsUnlocked(2) && map.GetIsUnlocked(3));

		local.Achievements.data.Add(new PlayerAchievement(AchievementIdentifier.VIP, 40));
		serverCopy.Achievements.data.Add(new PlayerAchievement(AchievementIdentifier.VIP, 75));
		local.Achievements.goldEarnedInRaces = 900;
		serverCopy.Achievements.goldEarnedInRaces = 500;
		PlayerAchievementModel achievements = PlayerAchievementModel.Merge(local.Achievements, serverCopy.Achievements);
		Assert.Equal(75d, (double)achievements.GetById(AchievementIdentifier.VIP).progress);
		Assert.Equal(900d, (double)achievements.goldEarnedInRaces);

		local.DailyLogins.dailyLoginData.dailyLoginCount = 3;
		serverCopy.DailyLogins.dailyLoginData.dailyLoginCount = 5;
		Assert.Equal(5, PlayerDailyLoginModel.Merge(local.DailyLogins, serverCopy.DailyLogins).DailyLoginCount);

		local.LevelScores.SetLevelResult(1, 100, 50f, false);
		serverCopy.LevelScores.SetLevelResult(1, 80, 40f, true);
		PlayerLevelScoresModel scores = PlayerLevelScoresModel.Merge(local.LevelScores, serverCopy.LevelScores);
		Assert.Equal(40f, scores.GetLevelFastestTimeById(1));
		Assert.Equal(100L, (long)scores.data[0].highScore);

		local.PlayerSuperHeroPowerupSelection.playerSuperHeroPowerupSelectionData.timesSelectedSuperHeroPowerup = 2;
		serverCopy.PlayerSuperHeroPowerupSelection.playerSuperHeroPowerupSelectionData.timesSelectedSuperHeroPowerup = 2;
		Assert.Equal(2, PlayerSuperHeroPowerupSelectionModel.Merge(local.PlayerSuperHeroPowerupSelection, serverCopy.PlayerSuperHeroPowerupSelection).TimesSelectedSuperHeroPowerup);

		// A null entry in either character list is passed over.
		local.CharacterUnlocks.playerCharacterUnlocks.Add(null);
		serverCopy.CharacterUnlocks.playerCharacterUnlocks.AddRange(new[] { null, new PlayerCharacterUnlock { identifier = "CH_Girl" } });
		Assert.Equal("CH_Girl", (string)PlayerCharacterUnlockModel.Merge(local.CharacterUnlocks, serverCopy.CharacterUnlocks).playerCharacterUnlocks.Last().identifier);

		// Super prize: the longer time is kept, and still counts on when play goes on right after the merge.
		local.SuperPrize.savedSPTime = 30f;
		local.SuperPrize.lastSavedSPTimestamp = DateTime.Now.Ticks;
		PlayerSuperPrizeModel prize = PlayerSuperPrizeModel.Merge(local.SuperPrize, serverCopy.SuperPrize);
		prize.AddTime(10f);
		Assert.Equal(40f, prize.SuperPrizeTime);
	}
}
