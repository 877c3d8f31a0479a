public static class VIPPromotionData
{
    // Level Select Popup
    // We'll try to show a level select promo every X games played (or, no popups at all, depending on the game type/environment)

    static VIPPromotionData()
    {
        gamesPlayedSinceLastPopup = 0;

        // The static constructor runs on first access, so the data sheet must be loaded by then.
        // Without the key, a popup is due every 2 games.
        if(!GameController.DataSheet.Settings.TryGetInt("games_between_vip_popup", out gamesPerPopup))
            gamesPerPopup = 2;
    }

    public static bool ShouldShowLevelSelectPopup
    {
        get {

            // Only show in the Original game type
            if (Constants.GAME_TYPE != GameType.Original) return false;

            // Only show in IOS environment
            if (Constants.OPERATING_TYPE != OperatingType.IOS) return false;

            // With gamesPerPopup at 2, the popup is due after the second MarkGamePlayed and stays
            // due until MarkLevelSelectPopupShown. The count lives only in memory and restarts at
            // 0 with the app.
            return gamesPlayedSinceLastPopup >= gamesPerPopup;
        }
    }

    public static void MarkLevelSelectPopupShown()
    {
        gamesPlayedSinceLastPopup = 0;
    }

    public static void MarkGamePlayed()
    {
        gamesPlayedSinceLastPopup++;
    }


    static int gamesPlayedSinceLastPopup;
    static int gamesPerPopup;

}
