/*
 * Extension methods that turn a CrossGameType into what a cross-promotion needs: a store link, a
 * display title, an icon, a promo video path and whether to show the promo at all. Every method
 * first resolves None to this game's own type through SetProperGameType, then switches on the
 * result. Any type without an entry throws MissingMemberException, and which types have entries
 * differs per method and, for links, per platform.
 */
using UnityEngine;

public static class CrossGameTypeExtension
{
    /// <summary>
    /// These fields are public static and not readonly, so they can be reassigned at run time.
    /// GetGameLink reads them on each call.
    /// </summary>
    public static string APPID_ANDROID_THRILLRUSH = @"https://thrillrush.example/promo";
    public static string APPID_ANDROID_UPHILLRUSH_USA = @"YOUR_ANDROID_APP_ID_UPHILLRUSH_USA";
    public static string APPID_ANDROID_UPHILLRUSH_ORIGINAL = @"YOUR_ANDROID_APP_ID_UPHILLRUSH_ORIGINAL";
    public static string APPID_ANDROID_MYDOLPHINSHOW = @"YOUR_ANDROID_APP_ID_MYDOLPHINSHOW";

    public static string APPID_IOS_THRILLRUSH = @"YOUR_IOS_APP_ID_THRILLRUSH";
    public static string APPID_IOS_UPHILLRUSH_USA = @"YOUR_IOS_APP_ID_UPHILLRUSH_USA";
    public static string APPID_IOS_UPHILLRUSH_ORIGINAL = @"YOUR_IOS_APP_ID_UPHILLRUSH_ORIGINAL";
    public static string APPID_IOS_TROLLFACEQUEST = @"YOUR_IOS_APP_ID_TROLLFACEQUEST";
    public static string APPID_IOS_MYDOLPHINSHOWN = @"YOUR_IOS_APP_ID_MYDOLPHINSHOW";

    private const string TITLE_USA = "UPHILL RUSH\nUSA RACING";
    private const string TITLE_ORIGINAL = "UPHILL RUSH\nWATER PARK RACING";
    private const string TITLE_THRILL = @"THRILL RUSH THEME PARK";
    private const string TITLE_MYDOLPHINSHOW = @"MY DOLPHIN SHOW";

    private const string TITLE_TROLLFACEQUEST_HORROR = @"TROLL FACE QUEST HORROR 2";
    private const string PROMO_VIDEO_LINK_FORMAT = @"PromoVideos/{0}";
    private const string PROMO_VIDEO_MY_DOLPHIN_SHOW = @"MDS";
    private const string PROMO_VIDEO_THRILL_RUSH = @"thrill_rush";
    private const string PROMO_VIDEO_WATER_PARK_RACING = @"UR_water_park";
    private const string PROMO_VIDEO_USA = @"UR_usa";

    /// <summary>
    /// Replaces None with USA when the build's GAME_TYPE is USA, and with Original otherwise; any
    /// other value is left as is. The ref only rewrites the calling method's local copy, since each
    /// extension receives the enum by value.
    /// </summary>
    private static void SetProperGameType(ref CrossGameType gameType)
    {
        if (gameType == CrossGameType.None)
        {
            if (Constants.GAME_TYPE == GameType.USA)
            {
                gameType = CrossGameType.USA;
            }
            else
            {
                gameType = CrossGameType.Original;
            }
        }
    }

    public static string GetGameLink(this CrossGameType gameType)
    {
        SetProperGameType(ref gameType);

        // On Android, links wrap the ID in a market details format, except ThrillRush, whose
        // stored string is returned whole. Every other platform is treated as iOS and wraps the ID
        // in an App Store app format.
        if (Constants.OPERATING_TYPE == OperatingType.Android)
        {
            const string UNIFIED_LINK_FORMAT = @"market://details?id={0}";
            // TrollFaceQuest has no Android case, so on Android it falls out of the switch and
            // reaches the throw below.
            switch (gameType)
            {
                case CrossGameType.USA:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_ANDROID_UPHILLRUSH_USA);
                case CrossGameType.Original:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_ANDROID_UPHILLRUSH_ORIGINAL);
                case CrossGameType.ThrillRush:
                    return APPID_ANDROID_THRILLRUSH;
                case CrossGameType.MyDolphinShow:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_ANDROID_MYDOLPHINSHOW);
            }
        }
        else
        {
            const string UNIFIED_LINK_FORMAT = @"itms-apps://itunes.apple.com/app/id{0}";
            switch (gameType)
            {
                case CrossGameType.USA:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_IOS_UPHILLRUSH_USA);
                case CrossGameType.Original:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_IOS_UPHILLRUSH_ORIGINAL);
                case CrossGameType.ThrillRush:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_IOS_THRILLRUSH);
                case CrossGameType.MyDolphinShow:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_IOS_MYDOLPHINSHOWN);
                case CrossGameType.TrollFaceQuest:
                    return string.Format(UNIFIED_LINK_FORMAT, APPID_IOS_TROLLFACEQUEST);
            }
        }

        // Reached for any type that has no case on the current platform.
        throw new System.MissingMemberException(string.Format("Cross game promo link for CrossGameType {0} not found.", gameType));
    }

    public static string GetTitle(this CrossGameType gameType)
    {
        SetProperGameType(ref gameType);

        switch (gameType)
        {
            case CrossGameType.USA:
                return TITLE_USA;
            case CrossGameType.Original:
                return TITLE_ORIGINAL;
            case CrossGameType.ThrillRush:
                return TITLE_THRILL;
            case CrossGameType.MyDolphinShow:
                return TITLE_MYDOLPHINSHOW;
            case CrossGameType.TrollFaceQuest:
                return TITLE_TROLLFACEQUEST_HORROR;
            default:
                throw new System.MissingMemberException(string.Format("Cross game title for CrossGameType {0} not found.", gameType));
        }
    }

    /// <summary>
    /// Icons come from the referencer singleton, which loads its prefab on first access.
    /// </summary>
    public static Sprite GetIcon(this CrossGameType gameType)
    {
        SetProperGameType(ref gameType);

        switch (gameType)
        {
            case CrossGameType.USA:
                return CrossPromoAdvertisementIconReferencer.UsaIcon;
            case CrossGameType.Original:
                return CrossPromoAdvertisementIconReferencer.OriginalIcon;
            case CrossGameType.ThrillRush:
                return CrossPromoAdvertisementIconReferencer.ThrillRushIcon;
            case CrossGameType.MyDolphinShow:
                return CrossPromoAdvertisementIconReferencer.MyDolphinShowIcon;
            case CrossGameType.TrollFaceQuest:
                return CrossPromoAdvertisementIconReferencer.TrollFaceQuestIcon;
            default:
                throw new System.MissingMemberException(string.Format("Cross game promo icon for CrossGameType {0} not found.", gameType));
        }
    }

    /// <summary>
    /// Returns a resource-style path under PromoVideos, for example PromoVideos/UR_usa for USA.
    /// TrollFaceQuest has no entry and throws.
    /// </summary>
    public static string GetVideoPath(this CrossGameType gameType)
    {
        SetProperGameType(ref gameType);

        switch (gameType)
        {
            case CrossGameType.MyDolphinShow:
                return string.Format(PROMO_VIDEO_LINK_FORMAT, PROMO_VIDEO_MY_DOLPHIN_SHOW);
            case CrossGameType.ThrillRush:
                return string.Format(PROMO_VIDEO_LINK_FORMAT, PROMO_VIDEO_THRILL_RUSH);
            case CrossGameType.Original:
                return string.Format(PROMO_VIDEO_LINK_FORMAT, PROMO_VIDEO_WATER_PARK_RACING);
            case CrossGameType.USA:
                return string.Format(PROMO_VIDEO_LINK_FORMAT, PROMO_VIDEO_USA);
            default:
                throw new System.MissingMemberException(string.Format("Video path for CrossGameType {0} not found.", gameType));
        }
    }

    public static bool ShouldShowPromo(this CrossGameType gametype)
    {
        SetProperGameType(ref gametype);

        // If the remote setting disables the banner, or the player has made any IAP purchase,
        // every promo is hidden whatever its type.
        if (!RemoteSettingsUtil.ShouldShowPromoBanner
            || GameController.PlayerData.PurchasedAnyIAP)
        {
            return false;
        }

        if (gametype == CrossGameType.None)
        {
            return false;
        }
        return true;
    }
}
