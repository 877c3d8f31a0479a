/*
 * Keeps one character's upgrade progress as three counters, each measured from that character's
 * starting level in the data sheet. Each getter adds its counter to the character's starting value
 * and looks up the matching upgrade record. Each setter does the reverse, subtracting the starting
 * value from the record's level. The per-stat query methods switch on CharacterStatType, call the
 * matching getter and read one field of the record. Every call looks the character up again
 * through GameController.DataSheet, so `identifier` must name a character there.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class PlayerCharacterUnlock : PlayerSelectableUnlock
{
  /// <summary>
  /// Counters hold upgrades bought above the starting level, not absolute levels: with
  /// startingBalance 2 and a counter of 3, balance lookups use level 5.
  /// </summary>
  [SerializeField] ObscuredInt statOneUpgradeCounter;
  [SerializeField] ObscuredInt statTwoUpgradeCounter;
  [SerializeField] ObscuredInt statThreeUpgradeCounter;

  ParsedDataSheet DataSheet => GameController.DataSheet;

  public BalanceUpgradeRecord GetBalance()
  {
    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
    // The starting value is added on every read, so a change to the character's starting value in
    // the data sheet shifts the effective level without touching saved data.
    return DataSheetManager.BalanceUpgradeModel.GetDataSheetRecord(statOneUpgradeCounter + character.startingBalance);
  }

  public void SetBalance(BalanceUpgradeIdentifier balanceIdentifier)
  {
    int upgradeLevel = DataSheetManager.BalanceUpgradeModel.GetDataSheetRecord(balanceIdentifier).upgradeLevel;
    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
    // This is the inverse of GetBalance: a record at level 5 with startingBalance 2 stores 3, and
    // GetBalance then asks for 3 + 2 = 5 again.
    statOneUpgradeCounter = upgradeLevel - character.startingBalance;
  }

  public BoostUpgradeRecord GetBoost()
  {
    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
    return DataSheetManager.BoostUpgradeModel.GetDataSheetRecord(statTwoUpgradeCounter + character.startingBoost);
  }

  public void SetBoost(BoostUpgradeIdentifier boostIdentifier)
  {
    int upgradeLevel = DataSheetManager.BoostUpgradeModel.GetDataSheetRecord(boostIdentifier).upgradeLevel;
    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
    statTwoUpgradeCounter = upgradeLevel - character.startingBoost;
  }

  public SpecialUpgradeRecord GetSpecial()
  {
    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
    return DataSheetManager.SpecialUpgradeModel.GetDataSheetRecord(statThreeUpgradeCounter + character.startingSpecial);
  }

  public void SetSpecial(SpecialUpgradeIdentifier specialIdentifier)
  {
    int upgradeLevel = DataSheetManager.SpecialUpgradeModel.GetDataSheetRecord(specialIdentifier).upgradeLevel;
    var character = DataSheet.Characters.GetCharacterByIdentifier(identifier);
    statThreeUpgradeCounter = upgradeLevel - character.startingSpecial;
  }

  /// <summary>
  /// The level is read from the looked-up record rather than from the counter, so it includes the
  /// character's starting level.
  /// </summary>
  public int GetUpgradeLevel(CharacterStatType statType) {
    switch (statType) {
      case CharacterStatType.Balance:
        return GetBalance().upgradeLevel;
      case CharacterStatType.Boost:
        return GetBoost().upgradeLevel;
      case CharacterStatType.Special:
        return GetSpecial().upgradeLevel;
      default:
        // Any value other than the three handled stats ends up here and throws instead of
        // returning a default.
        throw new ArgumentException($"trying to get GetUpgradeLevel with invalid statType {statType}");
    }
  }

  /// <summary>
  /// Returns the record's stat amount for the current level, not the level number.
  /// </summary>
  public int GetStatValue(CharacterStatType statType) {
    switch (statType) {
      case CharacterStatType.Balance:
        return GetBalance().balance;
      case CharacterStatType.Boost:
        return GetBoost().boost;
      case CharacterStatType.Special:
        return GetSpecial().special;
      default:
        throw new ArgumentException($"trying to get GetUpgradeLevel with invalid statType {statType}");
    }
  }

  public int GetUpgradeCostGold(CharacterStatType statType) {
    switch (statType) {
      case CharacterStatType.Balance:
        return GetBalance().goldCost;
      case CharacterStatType.Boost:
        return GetBoost().goldCost;
      case CharacterStatType.Special:
        return GetSpecial().goldCost;
      default:
        throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    } 
  }

  public int GetUpgradeCostDiamonds(CharacterStatType statType) {
    switch (statType) {
      case CharacterStatType.Balance:
        return GetBalance().diamondCost;
      case CharacterStatType.Boost:
        return GetBoost().diamondCost;
      case CharacterStatType.Special:
        return GetSpecial().diamondCost;
      default:
        throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    }
  }

  public bool CanUpgradeWithAd(CharacterStatType statType) {
    switch (statType) {
      case CharacterStatType.Balance:
        return GetBalance().allowAdVideo;
      case CharacterStatType.Boost:
        return GetBoost().allowAdVideo;
      case CharacterStatType.Special:
        return GetSpecial().allowAdVideo;
      default:
        throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    }
  }

  /// <summary>
  /// Only the counter moves, and nothing is deducted here. Every later getter, cost query and ad
  /// check then reads the record one level higher.
  /// </summary>
  public void UpgradeStat(CharacterStatType statType)
  {
    switch (statType) {
    case CharacterStatType.Balance:
      statOneUpgradeCounter += 1;
      break;
    case CharacterStatType.Boost:
      statTwoUpgradeCounter += 1;
      break;
    case CharacterStatType.Special:
      statThreeUpgradeCounter += 1;
      break;
    default:
      throw new ArgumentException($"trying to get GetUpgradeCostGold with invalid statType {statType}");
    }
  }
}
