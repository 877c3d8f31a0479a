/*
 * Serializable holder for a single obscured experience total.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerExperience
{
    public ObscuredInt experience;
    
    public PlayerExperience() { }
}
