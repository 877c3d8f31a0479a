// The daily challenge screen over the race HUD: before the race its start screen, whose start button closes it
// and hands over to the HUD's callback (which starts the race); after the race its results screen, whose continue
// button returns to the menu. Both show the player against the matched opponent (or the league's target) in a
// ChallengeScoreView.
using System;
using TSGUI;
using UnityEngine;

public class IngameDailyChallengeViewController : TSViewController
{
    [SerializeField] private GameObject objectStartScreen;
    [SerializeField] private GameObject objectResultsScreen;
    [SerializeField] private ChallengeScoreView challengeScoreView;

    public Action OnClickedStartButtonCallback;

    private bool isResultsScreen;

    public void SetIsResultsScreen(bool isResultsScreen)
    {
        this.isResultsScreen = isResultsScreen;
        objectStartScreen.SetActive(!isResultsScreen);
        objectResultsScreen.SetActive(isResultsScreen);
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        DailyChallengeController challenge = Singleton<DailyChallengeController>.Instance;
        LevelManager race = SingleSceneSingleton<LevelManager>.Instance;
        long score = !isResultsScreen || race == null ? 0 : Singleton<GameController>.Instance.GameMode == GameMode.DailyChallenge ? (long)race.FurthestDistance : race.CurrentTrialScore;
        challengeScoreView.UpdatePlayerInfoBoxes(challenge.Player, challenge.Opponent, (int)score);
    }

    // The start screen's start button; the callback runs once.
    public void OnStartButtonClick()
    {
        if (IsInTransition || isResultsScreen)
        {
            return;
        }
        Action callback = OnClickedStartButtonCallback;
        OnClickedStartButtonCallback = null;
        NavigationController.PopViewController(true);
        if (callback != null)
        {
            callback();
        }
    }

    // The results screen's continue button: back to the main menu, which opens on the daily challenge.
    public void OnContinueButtonClick()
    {
        if (!IsInTransition && isResultsScreen)
        {
            Singleton<GameController>.Instance.NavigateToMainMenuFromGame();
        }
    }
}
