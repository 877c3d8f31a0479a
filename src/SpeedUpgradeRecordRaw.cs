/*
 * Serializable raw speed-upgrade row, in which upgradeidentifier names the next level's row.
 */
using System;

[Serializable]
public class SpeedUpgradeRecordRaw : DataSheetRecordRaw
{
  public int diamondcost;
  public int goldcost;
  public string allowadvideo;
  public string upgradeidentifier;
  public int upgradelevel;
  public int speed;
}
