/*
 * Holds the acceleration upgrade sheet through the shared DataSheetModel base and adds a lookup by
 * upgrade level.
 */
using UnityEngine;

public class AccelerationUpgradeModel : DataSheetModel<AccelerationUpgradeRecord, AccelerationUpgradeRecordRaw, AccelerationUpgradeIdentifier>
{
	public override AccelerationUpgradeRecord CreateDataSheetRecordInstance(AccelerationUpgradeRecordRaw recordRaw)
	{
		return new AccelerationUpgradeRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.AccelerationUpgrade;
	}

	protected override int IdentifierToInt(AccelerationUpgradeIdentifier identifier)
	{
		return (short)identifier;
	}

	/// <summary>
	/// Returns the record at exactly this upgradeLevel. Failing that, it returns the highest level
	/// present: levels 1, 2 and 3 with a request for 7 give level 3. An empty sheet gives null.
	/// </summary>
	public AccelerationUpgradeRecord GetDataSheetRecord(int upgradeLevel)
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
