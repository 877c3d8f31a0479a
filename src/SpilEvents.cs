// The game's Spil analytics events (level start, scene transitions, milestones, level ratings), sent to the Spil SDK.
using System.Collections.Generic;
using SpilSdk = SpilGames.Unity.Spil;

public static class SpilEvents
{
    public static void TrackLevelStartEvent(GameMode gameMode) => Track("levelStart", "gameMode", gameMode);

    public static void TrackMilestoneAchievedEvent(string milestone) => Track("milestoneAchieved", "name", milestone);

    public static void TrackTransitionToGame(string gameMode) => Track("transitionToGame", "gameMode", gameMode);

    public static void TrackTransitionToMenu() => Track("transitionToMenu", null, null);

    public static void TrackUCLRateEvent(bool ratedUp) => Track("userCreatedLevelRated", "ratedUp", ratedUp);

    static void Track(string eventName, string key, object value)
    {
        SpilSdk.Instance.TrackEvent(eventName, key == null ? null : new Dictionary<string, object> { { key, value } });
    }
}
