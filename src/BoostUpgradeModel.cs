/*
 * Boost upgrade sheet with an extra lookup by upgrade level on top of the base identifier lookups.
 */
using UnityEngine;

public class BoostUpgradeModel : DataSheetModel<BoostUpgradeRecord, BoostUpgradeRecordRaw, BoostUpgradeIdentifier>
{
	public override BoostUpgradeRecord CreateDataSheetRecordInstance(BoostUpgradeRecordRaw recordRaw)
	{
		return new BoostUpgradeRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.BoostUpgrade;
	}

	protected override int IdentifierToInt(BoostUpgradeIdentifier identifier)
	{
		return (short)identifier;
	}

	/// <summary>
	/// Returns the exact level if present, else the highest level in the sheet: levels 1 to 4 with
	/// a request for 9 give 4. Returns null when the sheet is empty.
	/// </summary>
	public BoostUpgradeRecord GetDataSheetRecord(int upgradeLevel)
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
