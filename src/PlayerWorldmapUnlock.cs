/*
 * Serializable per-level worldmap state holding a level number, an unlocked flag and a level-gate
 * flag.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerWorldmapUnlock
{
  public ObscuredInt levelIdentifier;
  public ObscuredBool isUnlocked;
  /// <summary>
  /// The true default applies only to the parameterless constructor; the other constructor
  /// overwrites it with its argument.
  /// </summary>
  public ObscuredBool isLevelGateShown = true;
  
  public PlayerWorldmapUnlock() { }
  
  public PlayerWorldmapUnlock(int levelId, bool isUnlocked, bool isLevelGateShown)
  {
    this.levelIdentifier = levelId;
    this.isUnlocked = isUnlocked;
    this.isLevelGateShown = isLevelGateShown;
  }
}
