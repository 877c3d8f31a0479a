/// <summary>
/// Turns a selectable's identifier, type and stat slot into an UpgradeRecord, one shape shared by
/// six upgrade kinds. Characters map slots 1, 2 and 3 to balance, boost and special, and rides map
/// them to acceleration, speed and strength. Each helper fetches the current record from the
/// player's character or ride unlocks and passes it to the matching UpgradeRecord constructor,
/// which copies the fields and follows the linked rows to build nextUpgradeRecord.
/// </summary>
public static class UpgradeModel
{
  /// <summary>
  /// Reads GameController.PlayerData on every access, so each lookup sees the player data as it is
  /// at that moment.
  /// </summary>
  private static PlayerData PlayerData
  {
    get
    {
      return GameController.PlayerData;
    }
  }

  /// <summary>
  /// Slot numbers start at 1. Any other pair reaches the ArgumentException below, such as a ride
  /// with slot 0 or 4, or a type other than Character and Ride.
  /// </summary>
  public static UpgradeRecord GetUpgradeRecord(string selectableIdentifier, DataSelectableType selectableType, int statNumber)
  {
    switch (selectableType)
    {
      case DataSelectableType.Character:
        switch (statNumber)
        {
          case 1:
            return GetUpgradeRecord_Balance(selectableIdentifier);
          case 2:
            return GetUpgradeRecord_Boost(selectableIdentifier);
          case 3:
            return GetUpgradeRecord_Special(selectableIdentifier);
          default:
            // This breaks only out of the inner switch; the outer break then leads to the throw.
            break;
        }
        break;
      case DataSelectableType.Ride:
        switch (statNumber)
        {
          case 1:
            return GetUpgradeRecord_Acceleration(selectableIdentifier);
          case 2:
            return GetUpgradeRecord_Speed(selectableIdentifier);
          case 3:
            return GetUpgradeRecord_Strength(selectableIdentifier);
          default:
            break;
        }
        break;
    }
    throw new System.ArgumentException(string.Format("trying to GetUpgradeRecord with invalid selectableType {0} or statNumber {1}", selectableType, statNumber));
  }

  private static UpgradeRecord GetUpgradeRecord_Balance(string selectableIdentifier)
  {

    BalanceUpgradeRecord record = PlayerData.CharacterUnlocks.GetBalanceRecord(selectableIdentifier);
    return new UpgradeRecord(record);
  }

  private static UpgradeRecord GetUpgradeRecord_Boost(string selectableIdentifier)
  {
    BoostUpgradeRecord record = PlayerData.CharacterUnlocks.GetBoostRecord(selectableIdentifier);
    return new UpgradeRecord(record);
  }

  private static UpgradeRecord GetUpgradeRecord_Special(string selectableIdentifier)
  {
    SpecialUpgradeRecord record = PlayerData.CharacterUnlocks.GetSpecialRecord(selectableIdentifier);
    return new UpgradeRecord(record);
  }

  private static UpgradeRecord GetUpgradeRecord_Acceleration(string selectableIdentifier)
  {
    AccelerationUpgradeRecord record = PlayerData.RideUnlocks.GetAccelerationRecord(selectableIdentifier);
    return new UpgradeRecord(record);
  }

  private static UpgradeRecord GetUpgradeRecord_Speed(string selectableIdentifier)
  {
    SpeedUpgradeRecord record = PlayerData.RideUnlocks.GetSpeedRecord(selectableIdentifier);
    return new UpgradeRecord(record);
  }

  private static UpgradeRecord GetUpgradeRecord_Strength(string selectableIdentifier)
  {
    StrengthUpgradeRecord record = PlayerData.RideUnlocks.GetStrengthRecord(selectableIdentifier);
    return new UpgradeRecord(record);
  }
}

/// <summary>
/// Flat copy of one upgrade level from any of the six record types, so callers can read costs and
/// stat values without knowing the kind. Only the boost constructor sets statValueTwo. Character
/// kinds set characterStatType and ride kinds set rideStatType, leaving the other at its enum
/// default.
/// </summary>
public class UpgradeRecord
{
  public int upgradeLevel;

  public int goldCost;
  public int diamondCost;
  public bool isAdUpgradeable;

  public int statValueOne;
  public int statValueTwo;

  public CharacterStatType characterStatType;
  public RideStatType rideStatType;

  /// <summary>
  /// Built eagerly from the record's upgradeRecord link, so one call copies the whole rest of the
  /// chain: rows 1→2→3 give three nested UpgradeRecords, with the next record of level 3 left null.
  /// </summary>
  public UpgradeRecord nextUpgradeRecord;

  public UpgradeRecord(BalanceUpgradeRecord record)
  {
    upgradeLevel = record.upgradeLevel;
    goldCost = record.goldCost;
    diamondCost = record.diamondCost;
    isAdUpgradeable = record.allowAdVideo;
    statValueOne = record.balance;
    characterStatType = CharacterStatType.Balance;
    if (record.upgradeRecord != null)
    {
      // Recursion stops at a row whose upgradeRecord is null, so the linked rows must form a chain
      // that ends.
      nextUpgradeRecord = new UpgradeRecord(record.upgradeRecord);
    }
  }

  public UpgradeRecord(BoostUpgradeRecord record)
  {
    upgradeLevel = record.upgradeLevel;
    goldCost = record.goldCost;
    diamondCost = record.diamondCost;
    isAdUpgradeable = record.allowAdVideo;
    statValueOne = record.boost;
    // boostChain goes into statValueTwo, and this is the only constructor that fills that field.
    statValueTwo = record.boostChain;
    characterStatType = CharacterStatType.Boost;
    if (record.upgradeRecord != null)
    {
      nextUpgradeRecord = new UpgradeRecord(record.upgradeRecord);
    }
  }

  public UpgradeRecord(SpecialUpgradeRecord record)
  {
    upgradeLevel = record.upgradeLevel;
    goldCost = record.goldCost;
    diamondCost = record.diamondCost;
    isAdUpgradeable = record.allowAdVideo;
    statValueOne = record.special;
    characterStatType = CharacterStatType.Special;
    if (record.upgradeRecord != null)
    {
      nextUpgradeRecord = new UpgradeRecord(record.upgradeRecord);
    }
  }

  public UpgradeRecord(AccelerationUpgradeRecord record)
  {
    upgradeLevel = record.upgradeLevel;
    goldCost = record.goldCost;
    diamondCost = record.diamondCost;
    isAdUpgradeable = record.allowAdVideo;
    statValueOne = record.acceleration;
    // Ride constructors set rideStatType and leave characterStatType at its default.
    rideStatType = RideStatType.Acceleration;
    if (record.upgradeRecord != null)
    {
      nextUpgradeRecord = new UpgradeRecord(record.upgradeRecord);
    }
  }

  public UpgradeRecord(SpeedUpgradeRecord record)
  {
    upgradeLevel = record.upgradeLevel;
    goldCost = record.goldCost;
    diamondCost = record.diamondCost;
    isAdUpgradeable = record.allowAdVideo;
    statValueOne = record.speed;
    rideStatType = RideStatType.Speed;
    if (record.upgradeRecord != null)
    {
      nextUpgradeRecord = new UpgradeRecord(record.upgradeRecord);
    }
  }

  public UpgradeRecord(StrengthUpgradeRecord record)
  {
    upgradeLevel = record.upgradeLevel;
    goldCost = record.goldCost;
    diamondCost = record.diamondCost;
    isAdUpgradeable = record.allowAdVideo;
    statValueOne = record.strength;
    rideStatType = RideStatType.Strength;
    if (record.upgradeRecord != null)
    {
      nextUpgradeRecord = new UpgradeRecord(record.upgradeRecord);
    }
  }
}
