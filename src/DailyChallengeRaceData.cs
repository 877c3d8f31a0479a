// The day's daily challenge race as the game server gives it (DailyChallengeDownloadRaceResponse): its day, the app
// version that set it, the endless track files it chains and RandomId, the order (indices into those tracks) in which
// the endless run repeats them, the same for every player.
using System;

[Serializable]
public class DailyChallengeRaceData
{
    public string DayIdentifier = string.Empty;
    public string AppVersion = string.Empty;
    public string[] EndlessTrackFilenames = new string[0];
    public int[] RandomId = new int[0];
}
