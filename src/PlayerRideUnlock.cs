/*
 * Keeps one ride's upgrade progress as three counters, each relative to that ride's starting level
 * in the data sheet. Each getter adds its counter to the ride's starting value to look up an
 * upgrade record, and each setter stores the record's level minus that starting value. The
 * per-stat methods switch on RideStatType and read one field of the matching record. Each call
 * looks the ride up again through GameController.DataSheet by `identifier`.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class PlayerRideUnlock : PlayerSelectableUnlock
{
  /// <summary>
  /// Counters are offsets from the ride's starting values: startingSpeed 1 with a counter of 4
  /// reads the speed record for level 5.
  /// </summary>
  [SerializeField] ObscuredInt statOneUpgradeCounter;
  [SerializeField] ObscuredInt statTwoUpgradeCounter;
  [SerializeField] ObscuredInt statThreeUpgradeCounter;

  ParsedDataSheet DataSheet => GameController.DataSheet;

  public AccelerationUpgradeRecord GetAcceleration()
  {
    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
    // The starting value is added on every read, so saved counters follow any change to the ride's
    // starting values in the data sheet.
    return DataSheetManager.AccelerationUpgradeModel.GetDataSheetRecord(statOneUpgradeCounter + ride.startingAcceleration);
  }

  public void SetAcceleration(AccelerationUpgradeIdentifier accelerationIdentifier)
  {
    int upgradeLevel = DataSheetManager.AccelerationUpgradeModel.GetDataSheetRecord(accelerationIdentifier).upgradeLevel;
    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
    // This is the inverse of GetAcceleration: a level-5 record with startingAcceleration 1 stores
    // 4, and GetAcceleration then asks for 4 + 1 = 5.
    statOneUpgradeCounter = upgradeLevel - ride.startingAcceleration;
  }

  public SpeedUpgradeRecord GetSpeed()
  {
    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
    return DataSheetManager.SpeedUpgradeModel.GetDataSheetRecord(statTwoUpgradeCounter + ride.startingSpeed);
  }

  public void SetSpeed(SpeedUpgradeIdentifier speedIdentifier)
  {
    int upgradeLevel = DataSheetManager.SpeedUpgradeModel.GetDataSheetRecord(speedIdentifier).upgradeLevel;
    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
    statTwoUpgradeCounter = upgradeLevel - ride.startingSpeed;
  }

  public StrengthUpgradeRecord GetStrength()
  {
    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
    return DataSheetManager.StrengthUpgradeModel.GetDataSheetRecord(statThreeUpgradeCounter + ride.startingStrength);
  }

  public void SetStrength(StrengthUpgradeIdentifier strengthIdentifier)
  {
    int upgradeLevel = DataSheetManager.StrengthUpgradeModel.GetDataSheetRecord(strengthIdentifier).upgradeLevel;
    var ride = DataSheet.Rides.GetRideByIdentifier(identifier);
    statThreeUpgradeCounter = upgradeLevel - ride.startingStrength;
  }

  /// <summary>
  /// The level comes from the record, so it includes the ride's starting level rather than only the
  /// counter.
  /// </summary>
  public int GetUpgradeLevel(RideStatType statType) {
    switch (statType) {
      case RideStatType.Acceleration:
        return GetAcceleration().upgradeLevel;
      case RideStatType.Speed:
        return GetSpeed().upgradeLevel;
      case RideStatType.Strength:
        return GetStrength().upgradeLevel;
      default:
        throw new ArgumentException($"trying to get GetUpgradeLevel with invalid statType {statType}");
    }
  }

  public int GetUpgradeCostGold(RideStatType statType) {
    switch (statType) {
      case RideStatType.Acceleration:
        return GetAcceleration().goldCost;
      case RideStatType.Speed:
        return GetSpeed().goldCost;
      case RideStatType.Strength:
        return GetStrength().goldCost;
      default:
        throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    } 
  }

  public int GetUpgradeCostDiamonds(RideStatType statType) {
    switch (statType) {
      case RideStatType.Acceleration:
        return GetAcceleration().diamondCost;
      case RideStatType.Speed:
        return GetSpeed().diamondCost;
      case RideStatType.Strength:
        return GetStrength().diamondCost;
      default:
        throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    }
  }

  public bool CanUpgradeWithAd(RideStatType statType) {
    switch (statType) {
      case RideStatType.Acceleration:
        return GetAcceleration().allowAdVideo;
      case RideStatType.Speed:
        return GetSpeed().allowAdVideo;
      case RideStatType.Strength:
        return GetStrength().allowAdVideo;
      default:
        throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    }
  }

  /// <summary>
  /// Only the counter changes and nothing is charged here. Later getters then read the next level's
  /// record.
  /// </summary>
  public void UpgradeStat(RideStatType statType)
  {
    switch (statType) {
    case RideStatType.Acceleration:
      statOneUpgradeCounter += 1;
      break;
    case RideStatType.Speed:
      statTwoUpgradeCounter += 1;
      break;
    case RideStatType.Strength:
      statThreeUpgradeCounter += 1;
      break;
    default:
      throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    }
  }
}
