/*
 * Serializable player records whose values are held in anti-cheat obscured types.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class PlayerDailyLoginData
{
    public ObscuredInt dailyLoginCount = 0;
}

[Serializable]
public class PlayerSelectableUnlock
{
    public ObscuredString identifier;
}
