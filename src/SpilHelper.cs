// The game's reads of the player's privacy choices as the Spil SDK holds them.
using SpilSdk = SpilGames.Unity.Spil;

public static class SpilHelper
{
    public static bool UserHasGivenFullConsent() => SpilSdk.Instance.HasGivenFullConsent;

    public static bool UserHasNoAdsSetting() => SpilSdk.Instance.HasNoAdsSetting;
}
