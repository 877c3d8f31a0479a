// The daily challenge screen of the main menu (leaderboard), which MainMenuViewController pushes: the day's rows of the
// player's league as DailyChallengeController last fetched them (rank, name, score, a line each) and the player's own
// rank, which the server sends apart. As it appears it has the controller fetch the board (back from the daily race the
// menu opens on it, and the board fetched before the race lacks the race's run), then follows the fetches.
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeViewController : TSViewController
{
    [SerializeField] private Text textLeaderboard;
    [SerializeField] private Text textOwnRank;

    // The rows last shown; each fetch brings a new list (and the own row with it).
    private List<DailyChallengeScoreRankResponse> shownLeaderboard;

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        Singleton<DailyChallengeController>.Instance.InitializeDailyChallengeMode(null, null);
    }

    private void Update()
    {
        DailyChallengeController challenge = Singleton<DailyChallengeController>.Instance;
        if (challenge.Leaderboard == shownLeaderboard) return;
        shownLeaderboard = challenge.Leaderboard;
        textLeaderboard.text = string.Join("\n", challenge.Leaderboard.ConvertAll(row => row.Rank + ". " + row.PlayerName + " " + Mathf.FloorToInt(row.Score)));
        textOwnRank.text = challenge.OwnScore != null ? challenge.OwnScore.Rank.ToString() : string.Empty;
    }
}
