// One row of a daily challenge leaderboard (DailyChallengeScoreRanksResponse): a player's best score of the day and its rank.
using System;

[Serializable]
public class DailyChallengeScoreRankResponse
{
    public string UserId = string.Empty;
    public string PlayerName = string.Empty;
    public float Score;
    public int Rank;
}
