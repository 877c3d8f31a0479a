/// <summary>
/// Parsed daily bonus row: the day number, the reward row resolved through RewardDataModel, and a
/// flag from a string cell saying whether to add the next locked ride.
/// </summary>
public class DailyBonusRecord : DataSheetRecord<DailyBonusRecordRaw, DailyBonusIdentifier>
{
	public DailyBonusRecord(DailyBonusRecordRaw recordRaw) : base(recordRaw) { }

	public int dayNumber { get; private set; }


	public RewardDataRecord rewardData { get; private set; }


    public bool unlockNextAvailableRide{ get; private set; }

	public override void ParseDataRaw()
	{
		dayNumber = recordRaw.daynumber;
		rewardData = DataSheetManager.RewardDataModel.GetDataSheetRecord(recordRaw.rewarddataidentifier);
        unlockNextAvailableRide = recordRaw.unlocknextavailableride.ConvertToBool();
	}

	/// <summary>
	/// Fails only when the reward identifier string does not parse.
	/// </summary>
	public override bool ValidateData()
	{	
		if (!recordRaw.rewarddataidentifier.ValidateIdentifierEnum<RewardDataIdentifier>())
		{
			return false;
		}

		return true;
	}
}
