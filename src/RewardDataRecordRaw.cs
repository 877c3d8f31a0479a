/*
 * Serializable raw reward row that holds one group of diamonds, gold, experience, characters and
 * rides columns per game type; RewardDataRecord picks one group when parsing.
 */
using System;

[Serializable]
public class RewardDataRecordRaw : DataSheetRecordRaw
{
  public int ogdiamonds;
  public int oggold;
  public int ogexperience;
  public string ogcharacters;
  public string ogrides;
  public int trdiamonds;
  public int trgold;
  public int trexperience;
  public string trcharacters;
  public string trrides;
  public int usadiamonds;
  public int usagold;
  public int usaexperience;
  public string usacharacters;
  public string usarides;
}
