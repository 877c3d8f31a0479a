/*
 * Reward sheet that other records resolve their reward identifiers against while parsing, so it
 * must be in the manager's model list.
 */
using UnityEngine;

public class RewardDataModel : DataSheetModel<RewardDataRecord, RewardDataRecordRaw, RewardDataIdentifier>
{
	public override RewardDataRecord CreateDataSheetRecordInstance(RewardDataRecordRaw recordRaw)
	{
		return new RewardDataRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.RewardData;
	}

	protected override int IdentifierToInt(RewardDataIdentifier identifier)
	{
		return (short)identifier;
	}
}
