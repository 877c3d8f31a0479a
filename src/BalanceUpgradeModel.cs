/*
 * Balance upgrade sheet; besides the base class's identifier lookups, it resolves a record by
 * upgrade level.
 */
using UnityEngine;

public class BalanceUpgradeModel : DataSheetModel<BalanceUpgradeRecord, BalanceUpgradeRecordRaw, BalanceUpgradeIdentifier>
{
	public override BalanceUpgradeRecord CreateDataSheetRecordInstance(BalanceUpgradeRecordRaw recordRaw)
	{
		return new BalanceUpgradeRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.BalanceUpgrade;
	}

	protected override int IdentifierToInt(BalanceUpgradeIdentifier identifier)
	{
		return (short)identifier;
	}

	/// <summary>
	/// Exact level match first. Otherwise it returns the record with the greatest upgradeLevel, the
	/// first one seen winning a tie: levels 2 and 4 with a request for 3 give 4.
	/// </summary>
	public BalanceUpgradeRecord GetDataSheetRecord(int upgradeLevel)
	{
		var currentRecord = dataSheetRecords.Values.FindSafe(r => r.upgradeLevel == upgradeLevel);
		if (currentRecord != null)
		{
			return currentRecord;
		}
		
		foreach (var record in dataSheetRecords.Values)
		{
			if (currentRecord == null)
			{
				currentRecord = record;
				continue;
			}

			if (currentRecord.upgradeLevel >= record.upgradeLevel)
			{
				continue;
			}
			currentRecord = record;
		}

		return currentRecord;
	}
}
