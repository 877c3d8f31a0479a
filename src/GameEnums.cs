/// <summary>
/// Groups game-wide enums for world selection, selection kind, sex, shading, offer tier, sprite
/// size, social network, track file location, transaction results, VIP version, win state and ad
/// type. Members of Sex and ShadingType carry Identifier strings that differ from some member
/// names: Christmas is tagged "XMAS" and NEON is tagged "Neon". Text matched against those
/// identifiers therefore won't always equal the enum name. VIPVersion reserves -1 for UNKNOWN, so
/// its default value of 0 is ALL_RIDES_CHARACTERS.
/// </summary>
public enum SelectWorldType
{
    Menu_Create = 0,
    Level_Editor = 1,
}

public enum SelectionType
{
    None = 0,
    Character = 1,
    Ride = 2,
    IAPPack = 3,
}

public enum Sex
{
    [Identifier("female")]
    Female = 0,
    [Identifier("male")]
    Male = 1,
    [Identifier("unknown")]
    Unknown = 2,
}

public enum ShadingType
{
    [Identifier("Default")]
    Default = 0,
    [Identifier("Neon")]
    NEON = 1,
    [Identifier("XMAS")]
    Christmas = 2,
}

public enum SpecialOfferTier
{
    None = 0,
    Tier1 = 1,
    Tier2 = 2,
    Tier3 = 3,
}

public enum SpriteSize
{
    Large = 0,
    Small = 1,
}

public enum TSSocialNetwork
{
    Facebook = 0,
    None = 1,
}

public enum TrackFileLocation
{
    InternalFolder = 0,
    LocalFolder = 1,
}

public enum TransactionResult
{
    Succesfull = 0,
    DuplicateTransaction = 1,
    ExistingPurchasePending = 2,
    InvalidPurchase = 3,
    NoInternet = 4,
    NotInitialized = 5,
    PaymentDeclined = 6,
    ProductUnavailable = 7,
    PurchasingUnavailable = 8,
    SaveFailed = 9,
    SignatureInvalid = 10,
    UserCanceled = 11,
    Unknown = 12,
}

public enum VIPVersion
{
    UNKNOWN = -1,
    ALL_RIDES_CHARACTERS = 0,
    IAP_RIDES_AND_WORLDS = 1,
}

public enum WinState
{
    None = 0,
    Win = 1,
    Lose = 2,
    Draw = 3,
}

public enum adType
{
    None = 0,
    RewardVideo = 1,
    Interstitial = 2,
}
