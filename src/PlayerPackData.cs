using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Saved record of one bought pack and its purchase time.
/// </summary>
[Serializable]
public class PlayerPackData
{
  public ObscuredInt identifier; // Identifier which will match the PackData type
  public ObscuredLong timestamp; // IAPTime
  
  public PlayerPackData() {}
  
  public PlayerPackData(int identifier, long timestamp)
  {
    this.identifier = identifier;
    this.timestamp = timestamp;
  }
}
