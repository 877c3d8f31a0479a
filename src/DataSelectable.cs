/*
 * Turns selectable entries and raw sheet rows into serializable data objects, each derived class
 * setting its identifier after the base constructor runs; reward rows are copied field by field
 * into a DataReward.
 */
using System;

[Serializable]
public class DataSelectableVIP : DataSelectable
{
	public DataSelectableVIP() : base() {
		identifier = "VIP";
	}
}

[Serializable]
public class DataDailyQuestGrandPrize {
	public string chestType;
	public DataReward rewardData;

	public DataDailyQuestGrandPrize(RawDataSheet.RawDataDailyQuestGrandPrize rawDailyQuestGrandPrize) {
		chestType = rawDailyQuestGrandPrize.chestType;
		// The grand prize row has no value for the fourth argument, so a literal 0 is passed
		// there.
		rewardData = new DataReward(rawDailyQuestGrandPrize.diamonds, rawDailyQuestGrandPrize.gold, 
					rawDailyQuestGrandPrize.xp, 0, rawDailyQuestGrandPrize.otherPrize);
	}
}

[Serializable]
public class DataSelectablePack : DataSelectable
{
	public DataSelectablePack(int cellPackIndex) : base() {
		// The identifier comes from the index, so index 3 gives "pack3".
		identifier = "pack" + cellPackIndex.ToString();
		this.cellPackIndex = cellPackIndex;
	}
}

[Serializable]
public class DataRewards {
	public string identifier;
	public DataReward rewardData;

	public DataRewards(RawDataSheet.RawRewardData raw) {
		identifier = raw.identifier;
		rewardData = new DataReward(raw.diamondAmount, raw.goldAmount, raw.xpAmount, raw.scoreAmount, raw.coinDoublerAmount, raw.shieldAmount, raw.superHeroAmount, raw.otherPrizes);
	}
}
