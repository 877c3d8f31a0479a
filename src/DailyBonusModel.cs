/*
 * Daily bonus sheet that maps a day count onto a seven-day reward cycle. It builds a DataReward
 * from the matching record and adds the next locked ride when the record asks for it.
 */
using UnityEngine;

public class DailyBonusModel : DataSheetModel<DailyBonusRecord, DailyBonusRecordRaw, DailyBonusIdentifier>
{
	public override DailyBonusRecord CreateDataSheetRecordInstance(DailyBonusRecordRaw recordRaw)
	{
		return new DailyBonusRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.DailyBonus;
	}

	protected override int IdentifierToInt(DailyBonusIdentifier identifier)
	{
		return (short)identifier;
	}

    

    /// <summary>
    /// Folds the day into the cycle with (day - 1) % 7: days 1 and 8 give Day1, and day 14 gives 6,
    /// which is Day7. Day 0 gives -1, which falls to the default and Day7.
    /// </summary>
    public DataReward GetDailyBonus(int day)
    {
        DailyBonusIdentifier identifier;
        switch((day - 1) % 7)
        {
            case 0:
                identifier = DailyBonusIdentifier.Day1;
                break;
            case 1:
                identifier = DailyBonusIdentifier.Day2;
                break;
            case 2:
                identifier = DailyBonusIdentifier.Day3;
                break;
            case 3:
                identifier = DailyBonusIdentifier.Day4;
                break;
            case 4:
                identifier = DailyBonusIdentifier.Day5;
                break;
            case 5:
                identifier = DailyBonusIdentifier.Day6;
                break;
            default:
            case 6:
                identifier = DailyBonusIdentifier.Day7;
                break;
        }

        return GetDailyBonus(identifier);
    }

    public DataReward GetDailyBonus(DailyBonusIdentifier identifier)
    {
        var record = GetDataSheetRecord(identifier);

		DataReward reward = new DataReward(record.rewardData);

        if (record.unlockNextAvailableRide)
        {
            // Computed at call time from GameController's ride data rather than stored in the
            // sheet.
            reward.otherPrizes = GameController.DataSheet.Rides.GetNextLockedRideIdentifierForChestReward();
        }

        return reward;
    }
}
