/*
 * Holds one powerup type with its amount, a UTC update time and a difference counter.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerPowerupData
{
  public ObscuredString powerupType;
  public ObscuredInt powerupAmount;
  
  public ObscuredLong latestUpdateTimeUTC;
  public ObscuredInt diffpowerupSinceUpdate;
  
  public PlayerPowerupData() {}
  public PlayerPowerupData(ObscuredString powerupType, int powerupAmount)
  {
    this.powerupType = powerupType;
    this.powerupAmount = powerupAmount;
  }

  public bool HasEnoughPowerupForValue(int cost)
  {
    // An amount equal to the cost counts as enough: 3 - 3 = 0 passes.
    return powerupAmount - cost >= 0;
  }
}
