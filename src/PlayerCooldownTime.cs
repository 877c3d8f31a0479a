/*
 * Serializable record pairing a string identifier with a long timestamp.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerCooldownTime
{
    public string identifier; // Unique identifier
    public ObscuredLong timestamp;
  
    public PlayerCooldownTime() { }
}
