/// <summary>
/// Parsed distance challenge row: unlock level, segment count, target distance, winner and loser
/// experience, timer, and the winner's reward row from RewardDataModel.
/// </summary>
public class DailyDistanceChallengeRecord : DataSheetRecord<DailyDistanceChallengeRecordRaw, DailyDistanceChallengeIdentifier>
{
	public DailyDistanceChallengeRecord(DailyDistanceChallengeRecordRaw recordRaw) : base(recordRaw) { }

	//Public
	public int unlockLevel { get; private set; }
	public DailyChallengeLeague league { get; private set; }
	public int trackSegments { get; private set; }
	public int targetDistance { get; private set; }
	public int experienceWinner { get; private set; }
	public int experienceLoser { get; private set; }
	public RewardDataRecord rewardDataWinner { get; private set; }
	public float timerDuration { get; private set; }

    public override void ParseDataRaw()
	{
		//Recordraw -> record
        unlockLevel = recordRaw.unlocklevel;
        // The league comes from this record's own identifier string, so each identifier in this
        // sheet also has to parse as a DailyChallengeLeague.
        league = recordRaw.identifier.ParseIdentifierEnum<DailyChallengeLeague>();
        trackSegments = recordRaw.tracksegments;
        targetDistance = recordRaw.targetdistance;
        rewardDataWinner = DataSheetManager.RewardDataModel.GetDataSheetRecord(recordRaw.rewarddataidentifierwinner);
        experienceWinner = recordRaw.experiencewinner;
        experienceLoser = recordRaw.experienceloser;
        timerDuration = recordRaw.timerduration;
	}

	/// <summary>
	/// Checks only the winner reward identifier; other values are not checked.
	/// </summary>
	public override bool ValidateData()
	{	
		if (!recordRaw.rewarddataidentifierwinner.ValidateIdentifierEnum<RewardDataIdentifier>())
		{
			return false;
		}

		return true;
	}
}
