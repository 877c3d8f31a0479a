public class RewardDataRecord : DataSheetRecord<RewardDataRecordRaw, RewardDataIdentifier>
{
  public RewardDataRecord(RewardDataRecordRaw recordRaw)
    : base(recordRaw)
  {
  }

  public int diamonds { get; private set; }

  public int gold { get; private set; }

  public int experience { get; private set; }

  public string rides { get; private set; }

  public string characters { get; private set; }

  /// <summary>
  /// Picks the reward columns for the build's game type. A type not listed leaves all three values
  /// at zero; rides and characters are never set here.
  /// </summary>
  public override void ParseDataRaw()
  {
    switch (Constants.GAME_TYPE)
    {
      case GameType.Original:
        diamonds = recordRaw.ogdiamonds;
        gold = recordRaw.oggold;
        experience = recordRaw.ogexperience;
        break;
      case GameType.ThrillRush:
        diamonds = recordRaw.trdiamonds;
        gold = recordRaw.trgold;
        experience = recordRaw.trexperience;
        break;
      case GameType.USA:
        diamonds = recordRaw.usadiamonds;
        gold = recordRaw.usagold;
        experience = recordRaw.usaexperience;
        break;
    }
  }
}
