/*
 * Fills the daily challenge header, which shows the player's name and score beside either an
 * opponent's name and score or, when there is no opponent, a target value for the player's league.
 * It is a serializable plain class rather than a component, so its UI references are set wherever
 * it is embedded. It reads the game mode and league from singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class ChallengeScoreView
{
    [Header("Player")]
    [SerializeField]
    private Text nameTextPlayer;
    [SerializeField]
    private Text scoreTextPlayer;
    [SerializeField]
    private GameObject scoreIconPlayer;
    [SerializeField]
    private Image avatarImagePlayer;
    [SerializeField]
    private Image rideImagePlayer;
    [SerializeField]
    private Image characterImagePlayer;
    [SerializeField]
    private GameObject scoreContainerPlayer;
    [Header("Opponent")]
    [SerializeField]
    private Text nameTextOpponent;
    [SerializeField]
    private Text scoreTextOpponent;
    [SerializeField]
    private GameObject scoreIconOpponent;
    [SerializeField]
    private Image avatarImageOpponent;
    [SerializeField]
    private Image rideImageOpponent;
    [SerializeField]
    private Image characterImageOpponent;
    [SerializeField]
    private GameObject ridecharacterParentOpponent;
    [SerializeField]
    private GameObject scoreContainerOpponent;
    [Header("Default Target")]
    [SerializeField]
    private Text targetScoreText;
    [SerializeField]
    private GameObject targetScoreIcon;
    [SerializeField]
    private GameObject targetScoreContainer;

    private ParsedDataSheet DataSheet
    {
        get { return GameController.DataSheet; }
    }

    private DailyChallengeController DailyChallengeController
    {
        get { return Singleton<DailyChallengeController>.Instance; }
    }

    private GameController GameController
    {
        get { return Singleton<GameController>.Instance; }
    }

    /// <summary>
    /// A null opponent switches to the target panel, but player must not be null. A scorePlayer of
    /// zero or below, which is the default, hides the player's score container.
    /// </summary>
    public void UpdatePlayerInfoBoxes(DailyChallengePlayer player, DailyChallengePlayer opponent, int scorePlayer = 0)
    {
        if (opponent == null)
        {
            // set from target score override
            int targetScore = DailyChallengeModel.GetTargetValue(DailyChallengeController.league);
            // The target gets a " m" suffix in DailyChallenge mode and stays bare in
            // DailyScoreChallenge. In any other mode the target text keeps its previous value
            // while its container is still shown.
            if (GameController.GameMode == GameMode.DailyChallenge)
            {
                targetScoreText.text = targetScore + " m";
            }

            if (GameController.GameMode == GameMode.DailyScoreChallenge)
            {
                targetScoreText.text = targetScore.ToString();
            }

            nameTextOpponent.text = TSLocalization.GetTranslation("daily_opponent_target_txt");
            targetScoreContainer.SetActive(true);
            scoreContainerOpponent.SetActive(false);
        }
        else
        {
            // The opponent score is floored, so 1234.9 shows as 1234.
            int scoreOpponent = Mathf.FloorToInt(opponent.Score);
            scoreTextOpponent.text = string.Empty + scoreOpponent;
            nameTextOpponent.text = opponent.PlayerName;
            targetScoreContainer.SetActive(false);
            scoreContainerOpponent.SetActive(true);
        }

        nameTextPlayer.text = player.PlayerName;
        if (scorePlayer > 0)
        {
            scoreTextPlayer.text = string.Empty + scorePlayer;
            scoreContainerPlayer.SetActive(true);
        }
        else
        {
            scoreContainerPlayer.SetActive(false);
        }
    }
}
