/// <summary>
/// Parsed achievement row: ParseDataRaw keeps one of six social identifier columns, chosen by game
/// type and operating system. It resolves the reward row through RewardDataModel, which must
/// already hold its records.
/// </summary>
public class AchievementRecord : DataSheetRecord<AchievementRecordRaw, AchievementIdentifier>
{
	public AchievementRecord(AchievementRecordRaw recordRaw) : base(recordRaw) { }

    public string socialIdentifier { get; private set; }
    /// <summary>
    /// Enabled only when the chosen column is non-empty; a null or empty cell turns the achievement
    /// off for that build.
    /// </summary>
    public bool achievementEnabled { get { return !string.IsNullOrEmpty(socialIdentifier); }}
    public string name { get; private set; }
	public RewardDataRecord rewardData { get; private set; }

	public override void ParseDataRaw()
	{
        // Any operating type other than Android reads the Game Center column. A game type outside
        // these three cases leaves socialIdentifier as it was, which is null on first parse.
        switch (Constants.GAME_TYPE)
        {
            case GameType.Original:
                if (Constants.OPERATING_TYPE == OperatingType.Android)
                {
                    socialIdentifier = recordRaw.oggoogleplayidentifier;
                }
                else
                {
                    socialIdentifier = recordRaw.oggamecenteridentifier;
                }
                break;
            case GameType.USA:
                if (Constants.OPERATING_TYPE == OperatingType.Android)
                {
                    socialIdentifier = recordRaw.usagoogleplayidentifier;
                }
                else
                {
                    socialIdentifier = recordRaw.usagamecenteridentifier;
                }
                break;
            case GameType.ThrillRush:
                if (Constants.OPERATING_TYPE == OperatingType.Android)
                {
                    socialIdentifier = recordRaw.thrillgoogleplayidentifier;
                }
                else
                {
                    socialIdentifier = recordRaw.thrillgamecenteridentifier;
                }
                break;
        }

        name = recordRaw.name;
		rewardData = DataSheetManager.RewardDataModel.GetDataSheetRecord(recordRaw.rewarddataidentifier);
	}

	/// <summary>
	/// Checks only that the reward identifier string parses as a RewardDataIdentifier.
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
