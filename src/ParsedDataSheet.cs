using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RawDataSheet;
using UnityEngine;

/// <summary>
/// The game's tuning tables (GameController.DataSheet), built from the data sheet JSON. The JSON holds
/// identifier, versionNumber and one list of rows per sheet; rows are objects of column name to value,
/// as CSVToJson makes them from a sheet's CSV (values may be text: "5", "true").
/// </summary>
public class ParsedDataSheet
{
	/// <summary>
	/// The shipped sheet, a TextAsset under Resources (DataSheet/DataSheet.json).
	/// </summary>
	public const string RESOURCE_PATH = "DataSheet/DataSheet";

	public string identifier;
	public int versionNumber;

	public DataRideModel Rides;
	public DataCharacterModel Characters;
	public DataLevelModel Levels;
	public DataPowerupModel Powerups;
	public DataIAPPackModel IAPPacks;
	public DataStoreItemModel StoreItems;
	public DataRewardsModel Rewards;
	public DataSettingsModel Settings;
	public DataQuestModel QuestModel;
	public DataSpecialOfferModel SpecialOfferModel;
	public DataCooldownTimeModel CooldownTimes;
	public DataUserLevelModel UserLevels;
	public DataDailyChallengeRewardModel DailyChallengeRewards;
	public DataDailyQuestGrandPrizeModel DailyQuestGrandPrize;

	private class Raw
	{
		public string identifier = string.Empty;
		public int versionNumber;
		public List<RawDataSetting> settings = new List<RawDataSetting>();
		public List<DataRide> rides = new List<DataRide>();
		public List<DataCharacter> characters = new List<DataCharacter>();
		public List<DataLevel> levels = new List<DataLevel>();
		public List<DataPowerup> powerups = new List<DataPowerup>();
		public List<DataIAPPack> iapPacks = new List<DataIAPPack>();
		public List<DataStoreItem> storeItems = new List<DataStoreItem>();
		public List<RawRewardData> rewards = new List<RawRewardData>();
		public List<RawDataQuest> quests = new List<RawDataQuest>();
		public List<RawDataSpecialOfferRow> specialOffers = new List<RawDataSpecialOfferRow>();
		public List<DataCooldownTime> cooldownTimes = new List<DataCooldownTime>();
		public List<DataUserLevel> userLevels = new List<DataUserLevel>();
		public List<DataDailyChallengeReward> dailyChallengeRewards = new List<DataDailyChallengeReward>();
		public List<RawDataDailyQuestGrandPrize> dailyQuestGrandPrizes = new List<RawDataDailyQuestGrandPrize>();
	}

	/// <summary>
	/// The sheet described by the JSON; null when the JSON is empty or not a valid sheet.
	/// </summary>
	public static ParsedDataSheet FromJson(string json)
	{
		if (string.IsNullOrWhiteSpace(json)) { return null; }
		try
		{
			Raw raw = JsonConvert.DeserializeObject<Raw>(json);
			return raw != null ? new ParsedDataSheet(raw) : null;
		}
		catch (Exception e)
		{
			Debug.LogError("Datasheet could not be read: " + e.Message);
			return null;
		}
	}

	private ParsedDataSheet(Raw raw)
	{
		identifier = raw.identifier;
		versionNumber = raw.versionNumber;
		Settings = new DataSettingsModel(raw.settings.ConvertAll(r => new DataSetting(r)));
		Rides = new DataRideModel(raw.rides);
		Characters = new DataCharacterModel(raw.characters);
		Levels = new DataLevelModel(raw.levels);
		Powerups = new DataPowerupModel(raw.powerups);
		IAPPacks = new DataIAPPackModel(raw.iapPacks);
		StoreItems = new DataStoreItemModel(raw.storeItems);
		Rewards = new DataRewardsModel(raw.rewards.ConvertAll(r => new DataRewards(r)));
		QuestModel = new DataQuestModel(raw.quests.ConvertAll(r => new DataQuest(r)));
		SpecialOfferModel = new DataSpecialOfferModel(raw.specialOffers.ConvertAll(r => new DataSpecialOfferRow(r)));
		CooldownTimes = new DataCooldownTimeModel(raw.cooldownTimes);
		UserLevels = new DataUserLevelModel(raw.userLevels);
		DailyChallengeRewards = new DataDailyChallengeRewardModel(raw.dailyChallengeRewards);
		DailyQuestGrandPrize = new DataDailyQuestGrandPrizeModel(raw.dailyQuestGrandPrizes.ConvertAll(r => new DataDailyQuestGrandPrize(r)));
	}
}
