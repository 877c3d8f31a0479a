/// <summary>
/// Defines ride enums: collider size classes, the three stat kinds, and three upgrade-level enums
/// (Special, Speed, Strength). The upgrade enums use short as their underlying type and share one
/// layout: None = 0, then Level1 through Level20, each with a value equal to its level number. So
/// (SpeedUpgradeIdentifier)7 is Level7, and the numeric value doubles as the level count. Each
/// member carries an Identifier string such as "Level 7", which has a space the member name lacks.
/// RideColliderType puts Default at 0, so an unset field reads as Default.
/// </summary>
public enum RideColliderType
{
    Default = 0,
    NORMAL = 1,
    LARGE = 2,
    XLARGE = 3,
}

public enum RideStatType
{
    Acceleration = 0,
    Speed = 1,
    Strength = 2,
}

public enum SpecialUpgradeIdentifier : short
{
    [Identifier("None")]
    None = 0,
    [Identifier("Level 1")]
    Level1 = 1,
    [Identifier("Level 2")]
    Level2 = 2,
    [Identifier("Level 3")]
    Level3 = 3,
    [Identifier("Level 4")]
    Level4 = 4,
    [Identifier("Level 5")]
    Level5 = 5,
    [Identifier("Level 6")]
    Level6 = 6,
    [Identifier("Level 7")]
    Level7 = 7,
    [Identifier("Level 8")]
    Level8 = 8,
    [Identifier("Level 9")]
    Level9 = 9,
    [Identifier("Level 10")]
    Level10 = 10,
    [Identifier("Level 11")]
    Level11 = 11,
    [Identifier("Level 12")]
    Level12 = 12,
    [Identifier("Level 13")]
    Level13 = 13,
    [Identifier("Level 14")]
    Level14 = 14,
    [Identifier("Level 15")]
    Level15 = 15,
    [Identifier("Level 16")]
    Level16 = 16,
    [Identifier("Level 17")]
    Level17 = 17,
    [Identifier("Level 18")]
    Level18 = 18,
    [Identifier("Level 19")]
    Level19 = 19,
    [Identifier("Level 20")]
    Level20 = 20,
}

public enum SpeedUpgradeIdentifier : short
{
    [Identifier("None")]
    None = 0,
    [Identifier("Level 1")]
    Level1 = 1,
    [Identifier("Level 2")]
    Level2 = 2,
    [Identifier("Level 3")]
    Level3 = 3,
    [Identifier("Level 4")]
    Level4 = 4,
    [Identifier("Level 5")]
    Level5 = 5,
    [Identifier("Level 6")]
    Level6 = 6,
    [Identifier("Level 7")]
    Level7 = 7,
    [Identifier("Level 8")]
    Level8 = 8,
    [Identifier("Level 9")]
    Level9 = 9,
    [Identifier("Level 10")]
    Level10 = 10,
    [Identifier("Level 11")]
    Level11 = 11,
    [Identifier("Level 12")]
    Level12 = 12,
    [Identifier("Level 13")]
    Level13 = 13,
    [Identifier("Level 14")]
    Level14 = 14,
    [Identifier("Level 15")]
    Level15 = 15,
    [Identifier("Level 16")]
    Level16 = 16,
    [Identifier("Level 17")]
    Level17 = 17,
    [Identifier("Level 18")]
    Level18 = 18,
    [Identifier("Level 19")]
    Level19 = 19,
    [Identifier("Level 20")]
    Level20 = 20,
}

public enum StrengthUpgradeIdentifier : short
{
    [Identifier("None")]
    None = 0,
    [Identifier("Level 1")]
    Level1 = 1,
    [Identifier("Level 2")]
    Level2 = 2,
    [Identifier("Level 3")]
    Level3 = 3,
    [Identifier("Level 4")]
    Level4 = 4,
    [Identifier("Level 5")]
    Level5 = 5,
    [Identifier("Level 6")]
    Level6 = 6,
    [Identifier("Level 7")]
    Level7 = 7,
    [Identifier("Level 8")]
    Level8 = 8,
    [Identifier("Level 9")]
    Level9 = 9,
    [Identifier("Level 10")]
    Level10 = 10,
    [Identifier("Level 11")]
    Level11 = 11,
    [Identifier("Level 12")]
    Level12 = 12,
    [Identifier("Level 13")]
    Level13 = 13,
    [Identifier("Level 14")]
    Level14 = 14,
    [Identifier("Level 15")]
    Level15 = 15,
    [Identifier("Level 16")]
    Level16 = 16,
    [Identifier("Level 17")]
    Level17 = 17,
    [Identifier("Level 18")]
    Level18 = 18,
    [Identifier("Level 19")]
    Level19 = 19,
    [Identifier("Level 20")]
    Level20 = 20,
}
