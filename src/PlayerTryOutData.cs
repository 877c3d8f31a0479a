/*
 * Serializable holder for one string identifier, set through the constructor.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerTryOutData
{
  public ObscuredString identifier;
  
  public PlayerTryOutData() {}
  
  public PlayerTryOutData(string identifier)
  {
    this.identifier = identifier;
  }
}
