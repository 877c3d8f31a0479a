using UnityEngine;

/// <summary>
/// The game's feature flags, read from RemoteSettings under the property's name on every access,
/// so an Updated delivery takes effect at once. Without a remote value each flag keeps the game's
/// default: promo banner, starter pack for all countries and quest notifications on; the
/// watch-ad and offer-wall diamond buttons, subscription-only and the segment switches off; no
/// language excluded and no country list.
/// </summary>
public static class RemoteSettingsUtil
{
    public static bool ShouldShowPromoBanner => RemoteSettings.GetBool("ShouldShowPromoBanner", true);
    public static bool ShouldEnableWatchAdForDiamonds => RemoteSettings.GetBool("ShouldEnableWatchAdForDiamonds", false);
    public static bool ShouldEnableOfferWallForDiamonds => RemoteSettings.GetBool("ShouldEnableOfferWallForDiamonds", false);
    public static bool ShouldShowSubscriptionOnly => RemoteSettings.GetBool("ShouldShowSubscriptionOnly", false);
    public static bool ShouldScheduleNewQuestNotification => RemoteSettings.GetBool("ShouldScheduleNewQuestNotification", true);
    public static bool ShouldScheduleQuestRewardNotification => RemoteSettings.GetBool("ShouldScheduleQuestRewardNotification", true);
    public static bool ShouldDisableDailyChallengeForSegment => RemoteSettings.GetBool("ShouldDisableDailyChallengeForSegment", false);
    public static bool ShouldDisableLevelEditorForSegment => RemoteSettings.GetBool("ShouldDisableLevelEditorForSegment", false);
    public static string DisableDailyChallengeForLanguage_01 => RemoteSettings.GetString("DisableDailyChallengeForLanguage_01", string.Empty);
    public static string DisableDailyChallengeForLanguage_02 => RemoteSettings.GetString("DisableDailyChallengeForLanguage_02", string.Empty);
    public static string DisableLevelEditorForLanguage_01 => RemoteSettings.GetString("DisableLevelEditorForLanguage_01", string.Empty);
    public static string DisableLevelEditorForLanguage_02 => RemoteSettings.GetString("DisableLevelEditorForLanguage_02", string.Empty);
    public static bool StarterPackOfferEnabledForAllCountries => RemoteSettings.GetBool("StarterPackOfferEnabledForAllCountries", true);
    public static string StarterPackOfferEnabledCountries => RemoteSettings.GetString("StarterPackOfferEnabledCountries", string.Empty);
}
