/// <summary>
/// One strength-upgrade level, holding its costs, ad flag, level, strength value and a link to the
/// next level's row.
/// </summary>
public class StrengthUpgradeRecord : DataSheetRecord<StrengthUpgradeRecordRaw, StrengthUpgradeIdentifier>
{
  public StrengthUpgradeRecord(StrengthUpgradeRecordRaw recordRaw)
    : base(recordRaw)
  {
  }

  public int diamondCost { get; private set; }

  public int goldCost { get; private set; }

  public bool allowAdVideo { get; private set; }

  public int upgradeLevel { get; private set; }

  public int strength { get; private set; }

  public StrengthUpgradeRecord upgradeRecord { get; private set; }

  public override void ParseDataRaw()
  {
    diamondCost = recordRaw.diamondcost;
    goldCost = recordRaw.goldcost;
    allowAdVideo = recordRaw.allowadvideo.ConvertToBool();
    upgradeLevel = recordRaw.upgradelevel;
    strength = recordRaw.strength;

    StrengthUpgradeRecord strengthUpgradeRecord;

    // The lookup succeeds only if the strength-upgrade model already holds the named row when this
    // one parses; a miss leaves upgradeRecord null and ends the chain.
    if (DataSheetManager.StrengthUpgradeModel.TryGetDataSheetRecord(recordRaw.upgradeidentifier, out strengthUpgradeRecord))
    {
      upgradeRecord = strengthUpgradeRecord;
    }
  }
}
