/*
 * Holds the daily-quest grand prize rows and looks them up by chest type or by index. It converts
 * between the chest enum and the upper-case names stored in each row's chestType.
 */
using ExtensionMethods;
using System.Collections.Generic;

[System.Serializable]
public class DataDailyQuestGrandPrizeModel
{
	public List<DataDailyQuestGrandPrize> data = new List<DataDailyQuestGrandPrize>();

	public DataDailyQuestGrandPrizeModel(List<DataDailyQuestGrandPrize> data)
	{
		this.data = data;
	}

	private ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	public int PrizesCount
	{
		get
		{
			return this.data.Count;
		}
	}

	/// <summary>
	/// Converts the enum to its stored name, then returns the reward of the first row whose
	/// chestType matches exactly, or null when no row does.
	/// </summary>
	public DataReward GetRewardForChest(DailyQuestGrandPrizeChestType type)
	{
		string chestTypeName = this.GetStringFromDailyQuestGrandprizeType(type);
		for (int i = 0; i < this.data.Count; i++)
		{
			DataDailyQuestGrandPrize prize = this.data[i];
			if (prize.chestType == chestTypeName)
			{
				return prize.rewardData;
			}
		}
		return null;
	}

	public DataDailyQuestGrandPrize GetGrandPrize(int grandPrizeIndex)
	{
		if (this.data.Count < 1)
		{
			return null;
		}
		// An index that IsInRange rejects falls back to the last prize: with 3 prizes, index 7
		// returns data[2].
		if (!this.data.IsInRange(grandPrizeIndex))
		{
			grandPrizeIndex = this.data.Count - 1;
		}
		return this.data[grandPrizeIndex];
	}

	private string GetStringFromDailyQuestGrandprizeType(DailyQuestGrandPrizeChestType type)
	{
		switch (type)
		{
		case DailyQuestGrandPrizeChestType.BRONZE:
			return "BRONZE";
		case DailyQuestGrandPrizeChestType.SILVER:
			return "SILVER";
		case DailyQuestGrandPrizeChestType.GOLD:
			return "GOLD";
		case DailyQuestGrandPrizeChestType.PLATINUM:
			return "PLATINUM";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Reverses the private name mapping; matching is case-sensitive, so "gold", null or any other
	/// text yields None.
	/// </summary>
	public DailyQuestGrandPrizeChestType GetGrandPrizeChestTypeFromString(string chestTypeString)
	{
		if (chestTypeString != null)
		{
			if (chestTypeString == "BRONZE")
			{
				return DailyQuestGrandPrizeChestType.BRONZE;
			}
			if (chestTypeString == "SILVER")
			{
				return DailyQuestGrandPrizeChestType.SILVER;
			}
			if (chestTypeString == "GOLD")
			{
				return DailyQuestGrandPrizeChestType.GOLD;
			}
			if (chestTypeString == "PLATINUM")
			{
				return DailyQuestGrandPrizeChestType.PLATINUM;
			}
		}
		return DailyQuestGrandPrizeChestType.None;
	}
}
