using System.Collections.Generic;

/// <summary>
/// What a reward gives: currency and powerup amounts, plus other prizes as a comma-separated list of
/// identifiers (rides, characters, packs, prize wheels, leagues).
/// </summary>
[System.Serializable]
public class DataReward
{
	public int diamondAmount;
	public int goldAmount;
	public int xpAmount;
	public int scoreAmount;
	public int coinDoublerAmount;
	public int shieldAmount;
	public int superHeroAmount;
	public string otherPrizes = string.Empty;

	public DataReward() { }

	public DataReward(int diamondAmount, int goldAmount, int xpAmount, int scoreAmount, string otherPrizes)
		: this(diamondAmount, goldAmount, xpAmount, scoreAmount, 0, 0, 0, otherPrizes) { }

	public DataReward(int diamondAmount, int goldAmount, int xpAmount, int scoreAmount, int coinDoublerAmount, int shieldAmount, int superHeroAmount, string otherPrizes)
	{
		this.diamondAmount = diamondAmount;
		this.goldAmount = goldAmount;
		this.xpAmount = xpAmount;
		this.scoreAmount = scoreAmount;
		this.coinDoublerAmount = coinDoublerAmount;
		this.shieldAmount = shieldAmount;
		this.superHeroAmount = superHeroAmount;
		this.otherPrizes = otherPrizes ?? string.Empty;
	}

	/// <summary>
	/// The amounts of a tuning-sheet reward row; its rides and characters become other prizes.
	/// </summary>
	public DataReward(RewardDataRecord record)
	{
		diamondAmount = record.diamonds;
		goldAmount = record.gold;
		xpAmount = record.experience;
		AddOtherPrize(record.rides);
		AddOtherPrize(record.characters);
	}

	/// <summary>
	/// The reward of a daily quest: its reward quantity in its reward currency.
	/// </summary>
	public DataReward(URQuest quest)
	{
		switch (quest.RewardType)
		{
			case QuestRewardType.DIAMONDS: diamondAmount = quest.RewardQuantity; break;
			case QuestRewardType.GOLD: goldAmount = quest.RewardQuantity; break;
			case QuestRewardType.XP: xpAmount = quest.RewardQuantity; break;
		}
	}

	/// <summary>
	/// The gift of a special offer row: an amount of a currency or powerup, or an item identifier.
	/// </summary>
	public DataReward(DataSpecialOfferRow row)
	{
		switch (row.type)
		{
			case RewardIdentifiers.GOLD: goldAmount = row.amount; break;
			case RewardIdentifiers.DIAMOND: diamondAmount = row.amount; break;
			case RewardIdentifiers.XP: xpAmount = row.amount; break;
			case RewardIdentifiers.SCORE: scoreAmount = row.amount; break;
			case RewardIdentifiers.POWERUP_COINDOUBLER: coinDoublerAmount = row.amount; break;
			case RewardIdentifiers.POWERUP_SHIELD: shieldAmount = row.amount; break;
			case RewardIdentifiers.POWERUP_SUPERHERO: superHeroAmount = row.amount; break;
			default: AddOtherPrize(row.type); break;
		}
	}

	private void AddOtherPrize(string prize)
	{
		if (string.IsNullOrEmpty(prize)) { return; }
		otherPrizes = string.IsNullOrEmpty(otherPrizes) ? prize : otherPrizes + RewardIdentifiers.REWARD_SEPERATOR + prize;
	}

	public bool HasOtherPrize()
	{
		return !string.IsNullOrWhiteSpace(otherPrizes);
	}

	/// <summary>
	/// One entry per amount above zero, then one per other prize, typed by its identifier prefix.
	/// </summary>
	public List<SingleReward> CreateRewardCollection()
	{
		var rewards = new List<SingleReward>();
		AddAmount(rewards, RewardIdentifiers.GOLD, goldAmount);
		AddAmount(rewards, RewardIdentifiers.DIAMOND, diamondAmount);
		AddAmount(rewards, RewardIdentifiers.XP, xpAmount);
		AddAmount(rewards, RewardIdentifiers.SCORE, scoreAmount);
		AddAmount(rewards, RewardIdentifiers.POWERUP_COINDOUBLER, coinDoublerAmount);
		AddAmount(rewards, RewardIdentifiers.POWERUP_SHIELD, shieldAmount);
		AddAmount(rewards, RewardIdentifiers.POWERUP_SUPERHERO, superHeroAmount);
		if (HasOtherPrize())
		{
			foreach (string prize in otherPrizes.DatasheetSplit())
			{
				if (prize.Length > 0) { rewards.Add(new SingleReward(GetPrizeType(prize), prize)); }
			}
		}
		return rewards;
	}

	private static void AddAmount(List<SingleReward> rewards, string type, int amount)
	{
		if (amount > 0) { rewards.Add(new SingleReward(type, amount.ToString())); }
	}

	private static string GetPrizeType(string prize)
	{
		if (prize.StartsWith(RewardIdentifiers.REWARD_CHARACTER_PREFIX)) { return RewardIdentifiers.CHARACTER; }
		if (prize.StartsWith(RewardIdentifiers.REWARD_RIDE_PREFIX)) { return RewardIdentifiers.RIDE; }
		if (prize.StartsWith(RewardIdentifiers.REWARD_PRIZEWHEEL_PREFIX)) { return RewardIdentifiers.PRIZEWHEEL; }
		if (prize.StartsWith(RewardIdentifiers.REWARD_PACK_PREFIX)) { return RewardIdentifiers.PACK; }
		// Leagues unlocked by a level up are added by their plain names (DailyChallengeModel).
		if (prize.StartsWith(RewardIdentifiers.REWARD_DAILYCHALLENGELEAGUE_PREFIX) || System.Enum.IsDefined(typeof(DailyChallengeLeague), prize)) { return RewardIdentifiers.DAILYCHALLENGELEAGUE; }
		return RewardIdentifiers.OTHER;
	}

	public bool IsSingleReward()
	{
		return CreateRewardCollection().Count == 1;
	}

	public bool TryGetSingleReward(out SingleReward reward)
	{
		var rewards = CreateRewardCollection();
		reward = rewards.Count == 1 ? rewards[0] : null;
		return reward != null;
	}

	// The amounts and prizes as the log and the plain reward texts show them, e.g. "200 gold, 20 xp".
	public override string ToString()
	{
		return string.Join(", ", CreateRewardCollection().ConvertAll(r => r.rewardValue + " " + r.rewardType));
	}
}
