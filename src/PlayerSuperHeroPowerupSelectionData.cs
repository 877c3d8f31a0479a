/*
 * Serializable counter of how often the super hero powerup was selected, starting at zero.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerSuperHeroPowerupSelectionData
{
    public ObscuredInt timesSelectedSuperHeroPowerup = 0;
}
