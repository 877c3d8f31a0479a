/*
 * Serializable per-level result holding a level number, high score, fastest time, diamond flag and
 * unlock flag, all in obscured types.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerLevelScore
{
  public ObscuredInt levelIdentifier;
  public ObscuredLong highScore;
  public ObscuredFloat fastestTime;
  public ObscuredBool didCollectDiamond;
  public ObscuredBool shouldShowUnlock;
  
  public PlayerLevelScore() {}
  
  public PlayerLevelScore(int levelIdentifier, long score, float fastestTime, bool didCollectDiamond)
  {
    this.levelIdentifier = levelIdentifier;
    this.highScore = score;
    this.fastestTime = fastestTime;
    this.didCollectDiamond = didCollectDiamond;
    // Only this constructor sets the unlock flag; the parameterless one leaves it at its default.
    shouldShowUnlock = true;
  }
}
