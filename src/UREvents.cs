// The game's own analytics events (currency, purchases, screens, buttons, ads, quests, daily challenge,
// level starts), sent to the Spil SDK's event tracking.
using System.Collections.Generic;
using SpilSdk = SpilGames.Unity.Spil;

public static class UREvents
{
    public static void AddGoldEvent(int amount, string reason, string location) => Track("addGold", "amount", amount, "reason", reason, "location", location);
    public static void AddDiamondEvent(int amount, string reason, string location) => Track("addDiamonds", "amount", amount, "reason", reason, "location", location);
    public static void SpendGoldEvent(int amount, string reason, string location, string itemId) => Track("spendGold", "amount", amount, "reason", reason, "location", location, "item", itemId);
    public static void SpendDiamondEvent(int amount, string reason, string location, string itemId) => Track("spendDiamonds", "amount", amount, "reason", reason, "location", location, "item", itemId);

    public static void TrackIAPPurchase(string iap, string reason, string location) => Track("iapPurchase", "iap", iap, "reason", reason, "location", location);
    public static void TrackBoughtItemInPopup(string item, string popup, PopupEventType type) => Track("boughtItemInPopup", "item", item, "popup", popup, "type", type);

    public static void SetCurrentScreen(string screen) => Track("screen", "name", screen);
    public static void TrackClickedMainMenuButton(string button) => Track("clickedButton", "name", button);
    public static void TrackShowVideoAdEvent(string placement) => Track("showVideoAd", "placement", placement);
    public static void TrackShowOfferWallEvent(string reason) => Track("showOfferWall", "reason", reason);

    public static void TrackSelectedLockedCharacter(string character) => Track("selectedLockedCharacter", "name", character);
    public static void TrackSelectedLockedRide(string ride) => Track("selectedLockedRide", "name", ride);
    public static void TrackTryoutCharacter(string character, string location) => Track("tryoutCharacter", "name", character, "location", location);
    public static void TrackTryoutRide(string ride, string location) => Track("tryoutRide", "name", ride, "location", location);

    public static void TrackCompletedDailyQuest(string quest) => Track("completedDailyQuest", "quest", quest);
    public static void TrackClaimedDailyQuest(string quest) => Track("claimedDailyQuest", "quest", quest);
    public static void TrackReplacedDailyQuest(string quest) => Track("replacedDailyQuest", "quest", quest);
    public static void TrackUnlockAchievement(string achievement) => Track("unlockAchievement", "name", achievement);

    public static void TrackDCStartLeague(DailyChallengeLeague league) => Track("dcStartLeague", "league", league);
    public static void TrackDCSubmitScoreState(DC_SUBMITSCORE_STATUS status) => Track("dcSubmitScore", "status", status);
    public static void TrackDCFailTimeoutClick(CLICK_DC_GAMEOVER click) => Track("dcFailTimeout", "click", click);
    public static void TrackDCFailNoCheckpointClick(CLICK_DC_GAMEOVER click) => Track("dcFailNoCheckpoint", "click", click);
    public static void TrackDCFailAfterCheckpointClick(CLICK_DC_GAMEOVER click) => Track("dcFailAfterCheckpoint", "click", click);

    public static void TrackLevelStartEvent(GameMode gameMode) => Track("levelStart", "gameMode", gameMode);
    public static void LogStartedLevelFromMenu(GameMode gameMode) => Track("startedLevelFromMenu", "gameMode", gameMode);
    public static void TrackNormalGamePowerup(string powerup, bool usedAtStart) => Track("normalGamePowerup", "powerup", powerup, "usedAtStart", usedAtStart);
    public static void TrackTransitionToGame(string gameMode) => Track("transitionToGame", "gameMode", gameMode);
    public static void TrackTransitionToMenu(string gameMode) => Track("transitionToMenu", "gameMode", gameMode);

    // keyValues: name, value, name, value...
    static void Track(string eventName, params object[] keyValues)
    {
        var data = new Dictionary<string, object>();
        for (int i = 0; i + 1 < keyValues.Length; i += 2) { data[(string)keyValues[i]] = keyValues[i + 1]; }
        SpilSdk.Instance.TrackEvent("ur_" + eventName, data);
    }
}
