/// <summary>
/// Speed-upgrade sheet model that builds SpeedUpgradeRecord rows, reports its sheet type and finds
/// a row by upgrade level.
/// </summary>
public class SpeedUpgradeModel : DataSheetModel<SpeedUpgradeRecord, SpeedUpgradeRecordRaw, SpeedUpgradeIdentifier>
{
  public override SpeedUpgradeRecord CreateDataSheetRecordInstance(SpeedUpgradeRecordRaw recordRaw)
  {
    return new SpeedUpgradeRecord(recordRaw);
  }

  public override DataSheetType GetDataSheetType()
  {
    return DataSheetType.SpeedUpgrade;
  }

  protected override int IdentifierToInt(SpeedUpgradeIdentifier identifier)
  {
    // The identifier is narrowed to short before it becomes the int key.
    return (short) identifier;
  }

  public SpeedUpgradeRecord GetDataSheetRecord(int upgradeLevel)
  {
    var upgradeRecord = dataSheetRecords.Values.FindSafe(r => r.upgradeLevel == upgradeLevel);

    if (upgradeRecord != null)
    {
      return upgradeRecord;
    }
    
    // This is reached only without an exact match, and it keeps the highest-level row: with levels
    // 1 to 5, a request for 7 gives level 5.
    foreach (var record in dataSheetRecords.Values)
    {
      if (upgradeRecord == null)
        upgradeRecord = record;
      else if (upgradeRecord.upgradeLevel < record.upgradeLevel)
        upgradeRecord = record;
    }

    return upgradeRecord;
  }
}
