// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames): there is no Play Games service here,
// so sign-in answers "not signed in". Only the types that src's own GooglePlayGames files and callers name.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }

        private PlayGamesPlatform() { }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled) Debug.Log("PlayGamesPlatform: activated (no Play Games service)");
            return Instance;
        }

        // Nobody can sign in: the callback always answers false.
        public void Authenticate(Action<bool> callback, bool silent)
        {
            if (DebugLogEnabled) Debug.Log("PlayGamesPlatform: not signed in (silent=" + silent + ")");
            callback?.Invoke(false);
        }
    }

    public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { }
    public enum ResponseStatus { }
    public class PlayerStats { }
    public struct PlayGamesClientConfiguration { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
    public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata { }
    public struct SavedGameMetadataUpdate { }
    public enum SavedGameRequestStatus { }
    public enum SelectUIStatus { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool WarningLogEnabled { get; set; } = true;
    }
}

// The plugin's generated Java bindings (there is no JVM here).
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient { }
    public class PendingResult<R> { }
    public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}
