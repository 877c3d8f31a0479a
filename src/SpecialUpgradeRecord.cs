/// <summary>
/// One special-upgrade level, holding its costs, ad flag, level, special value and a link to the
/// next level's row.
/// </summary>
public class SpecialUpgradeRecord : DataSheetRecord<SpecialUpgradeRecordRaw, SpecialUpgradeIdentifier>
{
  public SpecialUpgradeRecord(SpecialUpgradeRecordRaw recordRaw)
    : base(recordRaw)
  {
  }

  public int diamondCost { get; private set; }

  public int goldCost { get; private set; }

  public bool allowAdVideo { get; private set; }

  public int upgradeLevel { get; private set; }

  public int special { get; private set; }

  public SpecialUpgradeRecord upgradeRecord { get; private set; }

  public override void ParseDataRaw()
  {
    diamondCost = recordRaw.diamondcost;
    goldCost = recordRaw.goldcost;
    allowAdVideo = recordRaw.allowadvideo.ConvertToBool();
    upgradeLevel = recordRaw.upgradelevel;
    special = recordRaw.special;

    SpecialUpgradeRecord specialUpgradeRecord;

    // Links the row named by upgradeidentifier only if the special-upgrade model already holds it;
    // otherwise upgradeRecord stays null, and UpgradeRecord treats that row as the last level.
    if (DataSheetManager.SpecialUpgradeModel.TryGetDataSheetRecord(recordRaw.upgradeidentifier, out specialUpgradeRecord))
    {
      upgradeRecord = specialUpgradeRecord;
    }
  }
}
