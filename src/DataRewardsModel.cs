/*
 * Wraps the reward rows from the data sheet and answers lookups by identifier, caching both the
 * rows and the per-key lists of single rewards built from them. Other methods parse the
 * comma-separated otherPrizes text and check whether a reward key grants a given identifier.
 * Others turn a level score into stars and work out the XP and gold those stars pay. Star-reward
 * lookups go through GameController.DataSheet.Rewards rather than this instance, and star
 * thresholds come from the level or settings sheets.
 */
using System.Collections.Generic;

[System.Serializable]
public class DataRewardsModel
{
	public List<DataRewards> collection = new List<DataRewards>();
	/// <summary>
	/// Maps identifiers to rows; the list constructor fills it, and GetById adds to it whenever its
	/// scan finds a row.
	/// </summary>
	private Dictionary<string, DataRewards> cachedCollection = new Dictionary<string, DataRewards>();
	/// <summary>
	/// Reward lists per identifier; once a list is stored, every caller gets that same list
	/// instance.
	/// </summary>
	private Dictionary<string, List<SingleReward>> cachedSingleRewardCollection = new Dictionary<string, List<SingleReward>>();

	public DataRewardsModel()
	{
	}

	public DataRewardsModel(List<DataRewards> data)
	{
		this.cachedCollection.Clear();
		this.collection = data;
		foreach (DataRewards dataRewards in this.collection)
		{
			if (dataRewards != null)
			{
				if (!string.IsNullOrEmpty(dataRewards.identifier))
				{
					// Dictionary.Add throws if two rows share an identifier, so identifiers must
					// be unique; rows without one are left out of the cache.
					this.cachedCollection.Add(dataRewards.identifier, dataRewards);
				}
			}
		}
	}

	private ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	private PlayerData PlayerData
	{
		get
		{
			return GameController.PlayerData;
		}
	}

	public DataRewards GetById(string identifier)
	{
		DataRewards result = null;
		// On a cache miss this scans the list and caches the first match; an identifier that is
		// not found returns null and is scanned again on every call.
		if (!this.cachedCollection.TryGetValue(identifier, out result))
		{
			for (int i = 0; i < this.collection.Count; i++)
			{
				DataRewards dataRewards = this.collection[i];
				if (dataRewards.identifier == identifier)
				{
					result = dataRewards;
					this.cachedCollection.Add(identifier, result);
					break;
				}
			}
		}
		return result;
	}

	public string[] GetItemsInRewardKey(string rewardKey)
	{
		for (int i = 0; i < this.collection.Count; i++)
		{
			DataRewards dataRewards = this.collection[i];
			if (dataRewards.identifier == rewardKey)
			{
				// Spaces are removed before splitting, so "A, B ,C" becomes ["A","B","C"]; a key
				// with no matching row gives an empty array.
				return dataRewards.rewardData.otherPrizes.Replace(" ", string.Empty).Split(new char[]
				{
					','
				});
			}
		}
		return new string[0];
	}

	public string[] GetRidesInRewardKey(string rewardKey)
	{
		for (int i = 0; i < this.collection.Count; i++)
		{
			DataRewards dataRewards = this.collection[i];
			if (dataRewards.identifier == rewardKey)
			{
				string otherPrizes = dataRewards.rewardData.otherPrizes;
				string[] prizeIds = otherPrizes.Split(new char[]
				{
					','
				});
				List<string> rideIds = new List<string>();
				for (int j = 0; j < prizeIds.Length; j++)
				{
					// Each entry is trimmed rather than having its spaces stripped, and it is kept
					// only if it is a ride id.
					string prizeId = prizeIds[j].Trim();
					if (IdentifierUtil.IsRideId(prizeId))
					{
						rideIds.Add(prizeId);
					}
				}
				return rideIds.ToArray();
			}
		}
		return new string[0];
	}

	public int GetAmountOfPowerUpInPack(string packIdentifier, string powerupIdentifier)
	{
		DataRewards pack = this.GetById(packIdentifier);
		if (powerupIdentifier != null)
		{
			if (powerupIdentifier == "PU_CoinDoubler")
			{
				return pack.rewardData.coinDoublerAmount;
			}
			if (powerupIdentifier == "PU_Shield")
			{
				return pack.rewardData.shieldAmount;
			}
			if (powerupIdentifier == "PU_SuperHero")
			{
				return pack.rewardData.superHeroAmount;
			}
		}
		// Reached for null or for any power-up name other than the three above.
		throw new System.Exception("The specified powerup could not be found in the datasheet. powerupIdentifier = " + powerupIdentifier);
	}

	public List<SingleReward> GetSingleRewardCollectionById(string identifier)
	{
		List<SingleReward> rewards = null;
		if (string.IsNullOrEmpty(identifier))
		{
			UnityEngine.Debug.LogError("No identifier has been set, we can't find any rewards!");
			return rewards;
		}
		if (this.cachedSingleRewardCollection.TryGetValue(identifier, out rewards))
		{
			return rewards;
		}
		DataRewards pack = this.GetById(identifier);
		// A missing pack, or one without rewardData, is cached as an empty list, so later calls
		// skip the lookup as well.
		if (pack == null || pack.rewardData == null)
		{
			rewards = new List<SingleReward>();
		}
		else
		{
			rewards = pack.rewardData.CreateRewardCollection();
		}
		this.cachedSingleRewardCollection.Add(identifier, rewards);
		return rewards;
	}

	/// <summary>
	/// A reward key grants the identifier on an exact match, or through the wildcards RI_ALL for
	/// any ride id and CH_ALL for any character id.
	/// </summary>
	public bool RewardIsInRewardKey(string rewardKey, string identifier)
	{
		List<SingleReward> rewards = this.GetSingleRewardCollectionById(rewardKey);
		for (int i = 0; i < rewards.Count; i++)
		{
			SingleReward singleReward = rewards[i];
			if (singleReward.rewardValue == identifier)
			{
				return true;
			}
			if (singleReward.rewardValue == "RI_ALL" && IdentifierUtil.IsRideId(identifier))
			{
				return true;
			}
			if (singleReward.rewardValue == "CH_ALL" && IdentifierUtil.IsCharacterId(identifier))
			{
				return true;
			}
		}
		return false;
	}

	public int GetStarsRewarded(GameMode levelType, float value)
	{
		long[] starRequirements = null;
		if (levelType == GameMode.Normal)
		{
			starRequirements = this.DataSheet.Levels.GetStarScoreRequirements(this.PlayerData.selectedLevelIndex);
		}
		if (levelType == GameMode.UserCreated)
		{
			starRequirements = this.DataSheet.Settings.GetUCLStarRequirements();
		}
		int i;
		// Stars are counted in order, and counting stops at the first unmet requirement: with
		// requirements 100, 80, 60 and value 75, stars one and two pass and the result is 2.
		for (i = 0; i < starRequirements.Length; i++)
		{
			if (!this.CheckStarAwarded(levelType, value, starRequirements[i]))
			{
				break;
			}
		}
		return i;
	}

	private bool CheckStarAwarded(GameMode levelType, float value, long requirement)
	{
		// For Normal and UserCreated a value at or below the requirement earns the star; other
		// modes need the value to reach it.
		return (levelType == GameMode.Normal || levelType == GameMode.UserCreated) ? (value <= requirement) : (value >= requirement);
	}

	/// <summary>
	/// Star numbers outside 1 to 3 return 0; the identifier comes from the mode's format, so Bonus
	/// star 2 reads "bonus_star2_reward".
	/// </summary>
	public int GetSingleXPRewardForStar(int starNumber, GameMode levelType)
	{
		string levelTypeStringFormat = this.GetLevelTypeStringFormat(levelType);
		if (starNumber == 1)
		{
			string identifier = string.Format(levelTypeStringFormat, "1");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			return rewardData.xpAmount;
		}
		if (starNumber == 2)
		{
			string identifier = string.Format(levelTypeStringFormat, "2");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			return rewardData.xpAmount;
		}
		if (starNumber == 3)
		{
			string identifier = string.Format(levelTypeStringFormat, "3");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			return rewardData.xpAmount;
		}
		return 0;
	}

	public int GetTotalXPRewardForStars(int starCount, GameMode levelType)
	{
		if (levelType == GameMode.DailyChallenge)
		{
			return 0;
		}
		if (levelType == GameMode.DailyScoreChallenge)
		{
			return 0;
		}
		string levelTypeStringFormat = this.GetLevelTypeStringFormat(levelType);
		int totalXp = 0;
		// Rewards accumulate: starCount 2 adds the star 1 and star 2 XP, and any count above 3
		// still stops at three rewards.
		if (starCount > 0)
		{
			string identifier = string.Format(levelTypeStringFormat, "1");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			totalXp += rewardData.xpAmount;
		}
		if (starCount > 1)
		{
			string identifier = string.Format(levelTypeStringFormat, "2");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			totalXp += rewardData.xpAmount;
		}
		if (starCount > 2)
		{
			string identifier = string.Format(levelTypeStringFormat, "3");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			totalXp += rewardData.xpAmount;
		}
		return totalXp;
	}

	/// <summary>
	/// Uses the same cumulative lookup as the XP total but sums goldAmount instead.
	/// </summary>
	public int GetTotalGoldRewardForStars(int starCount, GameMode levelType)
	{
		string levelTypeStringFormat = this.GetLevelTypeStringFormat(levelType);
		int totalGold = 0;
		if (starCount > 0)
		{
			string identifier = string.Format(levelTypeStringFormat, "1");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			// Daily modes are not excluded here, unlike XP.
			totalGold += rewardData.goldAmount;
		}
		if (starCount > 1)
		{
			string identifier = string.Format(levelTypeStringFormat, "2");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			totalGold += rewardData.goldAmount;
		}
		if (starCount > 2)
		{
			string identifier = string.Format(levelTypeStringFormat, "3");
			DataReward rewardData = this.DataSheet.Rewards.GetById(identifier).rewardData;
			totalGold += rewardData.goldAmount;
		}
		return totalGold;
	}

	public string GetLevelTypeStringFormat(GameMode levelType)
	{
		string result;
		if (levelType == GameMode.Normal)
		{
			result = "level_star{0}_reward";
		}
		else if (levelType == GameMode.Bonus)
		{
			result = "bonus_star{0}_reward";
		}
		else if (levelType == GameMode.UserCreated)
		{
			result = "ugc_level_star{0}_reward";
		}
		else
		{
			result = "level_star{0}_reward";
		}
		return result;
	}
}
