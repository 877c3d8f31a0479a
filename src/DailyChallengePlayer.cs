// A player in the daily challenge: the player, or the opponent matched for a race (name and best score of the day).
using System;

[Serializable]
public class DailyChallengePlayer
{
    public string UserId = string.Empty;
    public string PlayerName = string.Empty;
    public float Score;
}
