// The player's final place on a daily challenge leaderboard of a past day (DailyChallengeLastRankResponse).
using System;

[Serializable]
public class DailyChallengeLastRankData
{
    public string LeaderboardIdentifier = string.Empty;
    public string DayIdentifier = string.Empty;
    public int Rank;
    public float Score;
    public int PlayerCount;
}
