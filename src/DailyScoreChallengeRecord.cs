/// <summary>
/// Parsed score challenge row: unlock level, maximum score difference, target score, winner and
/// loser experience, timer, and the winner's reward row.
/// </summary>
public class DailyScoreChallengeRecord : DataSheetRecord<DailyScoreChallengeRecordRaw, DailyScoreChallengeIdentifier>
{
	public DailyScoreChallengeRecord(DailyScoreChallengeRecordRaw recordRaw) : base(recordRaw) { }

	//Public
	public int unlockLevel { get; private set; }
	public DailyChallengeLeague league { get; private set; }
	public int maxscoredifference { get; private set; }
	public int targetScore { get; private set; }
	public int experienceWinner { get; private set; }
	public int experienceLoser { get; private set; }
	public RewardDataRecord rewardDataWinner { get; private set; }
    public float timerDuration { get; private set; }

	public override void ParseDataRaw()
	{
		//Recordraw -> record
        unlockLevel = recordRaw.unlocklevel;
        // Parses the record's own identifier as a DailyChallengeLeague, so identifiers here double
        // as league names.
        league = recordRaw.identifier.ParseIdentifierEnum<DailyChallengeLeague>();
        maxscoredifference = recordRaw.maxscoredifference;
        targetScore = recordRaw.targetscore;
        // RewardDataModel must already have built its records, which the manager's two-pass load
        // arranges.
        rewardDataWinner = DataSheetManager.RewardDataModel.GetDataSheetRecord(recordRaw.rewarddataidentifierwinner);
        experienceWinner = recordRaw.experiencewinner;
        experienceLoser = recordRaw.experienceloser;
        timerDuration = recordRaw.timerduration;
	}

	/// <summary>
	/// Validates the winner reward identifier only.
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
