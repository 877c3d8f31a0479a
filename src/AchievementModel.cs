/*
 * Achievement sheet that answers reward and platform social identifier queries from its parsed
 * records.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementModel : DataSheetModel<AchievementRecord, AchievementRecordRaw, AchievementIdentifier>
{
	public override AchievementRecord CreateDataSheetRecordInstance(AchievementRecordRaw recordRaw)
	{
		return new AchievementRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.Achievement;
	}

	protected override int IdentifierToInt(AchievementIdentifier identifier)
	{
		return (short)identifier;
	}

    /// <summary>
    /// Wraps the record's resolved reward row in a new DataReward; a missing identifier throws from
    /// the dictionary lookup.
    /// </summary>
    public DataReward GetReward(AchievementIdentifier identifier)
    {
        var record = GetDataSheetRecord(identifier);

		return new DataReward(record.rewardData);
    }

    /// <summary>
    /// Gives false and an empty string when the record has no social identifier for this build.
    /// </summary>
    public bool TryGetSocialIdentifier(AchievementIdentifier identifier, out string socialIdentifier)
    {
        var record = GetDataSheetRecord(identifier);

        if (!record.achievementEnabled)
        {
            socialIdentifier = string.Empty;
            return false;
        }

        socialIdentifier = record.socialIdentifier;

        return true;
    }
}
