/*
 * Serializable holder for a skin identifier, which starts empty rather than null.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PlayerSkinSelection
{
    public ObscuredString identifier = string.Empty;

    public PlayerSkinSelection() { }
}
