/// <summary>
/// One speed-upgrade level, holding its costs, ad flag, level, speed value and the row for the next
/// level.
/// </summary>
public class SpeedUpgradeRecord : DataSheetRecord<SpeedUpgradeRecordRaw, SpeedUpgradeIdentifier>
{
  public SpeedUpgradeRecord(SpeedUpgradeRecordRaw recordRaw)
    : base(recordRaw)
  {
  }

  public int diamondCost { get; private set; }

  public int goldCost { get; private set; }

  public bool allowAdVideo { get; private set; }

  public int upgradeLevel { get; private set; }

  public int speed { get; private set; }

  public SpeedUpgradeRecord upgradeRecord { get; private set; }

  public override void ParseDataRaw()
  {
    diamondCost = recordRaw.diamondcost;
    goldCost = recordRaw.goldcost;
    allowAdVideo = recordRaw.allowadvideo.ConvertToBool();
    upgradeLevel = recordRaw.upgradelevel;
    speed = recordRaw.speed;

    SpeedUpgradeRecord speedUpgradeRecord;

    // Sets upgradeRecord only when the speed-upgrade model already holds the row named by
    // upgradeidentifier; otherwise it stays null and the level chain ends here.
    if (DataSheetManager.SpeedUpgradeModel.TryGetDataSheetRecord(recordRaw.upgradeidentifier, out speedUpgradeRecord))
    {
      upgradeRecord = speedUpgradeRecord;
    }
  }
}
