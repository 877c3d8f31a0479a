/// <summary>
/// Holds one reward row and exposes diamonds, gold, experience, rides and characters as parsed from
/// the raw row.
/// </summary>
public class RewardDataRecord : DataSheetRecord<RewardDataRecordRaw, RewardDataIdentifier>
{
  public RewardDataRecord(RewardDataRecordRaw recordRaw)
    : base(recordRaw)
  {
  }

  public int diamonds { get; private set; }

  public int gold { get; private set; }

  public int experience { get; private set; }

  /// <summary>
  /// Rides and characters are kept as the raw text and are not split here.
  /// </summary>
  public string rides { get; private set; }

  public string characters { get; private set; }

  /// <summary>
  /// Picks the reward columns for the build's game type. A type not listed leaves the amounts at
  /// zero and rides and characters null.
  /// </summary>
  public override void ParseDataRaw()
  {
    // Each case copies a different prefixed column group (og, tr, usa) of the same raw row, so
    // Constants.GAME_TYPE alone decides which amounts a reward carries.
    switch (Constants.GAME_TYPE)
    {
      case GameType.Original:
        diamonds = recordRaw.ogdiamonds;
        gold = recordRaw.oggold;
        experience = recordRaw.ogexperience;
        rides = recordRaw.ogrides;
        characters = recordRaw.ogcharacters;
        break;
      case GameType.ThrillRush:
        diamonds = recordRaw.trdiamonds;
        gold = recordRaw.trgold;
        experience = recordRaw.trexperience;
        rides = recordRaw.trrides;
        characters = recordRaw.trcharacters;
        break;
      case GameType.USA:
        diamonds = recordRaw.usadiamonds;
        gold = recordRaw.usagold;
        experience = recordRaw.usaexperience;
        rides = recordRaw.usarides;
        characters = recordRaw.usacharacters;
        break;
    }
  }
}
