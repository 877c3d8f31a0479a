// The race results screen (normal levels, and other modes): whether a new high score was reached, why the race
// ended, and the results animation, which plays when the screen has appeared if the HUD asked for it. Its continue
// button leads on to the race's daily quest screen (whose next button returns to the menu), or to the menu when
// daily quests are off.
using System.Collections.Generic;
using TSGUI;
using UnityEngine;

public class ResultsViewController : TSViewController
{
    [SerializeField] private GameObject objectHighScore;
    [SerializeField] private GameObject objectReasonFinished;
    [SerializeField] private GameObject objectReasonDead;
    [SerializeField] private List<TSEffectsGroup> resultsAnimation = new List<TSEffectsGroup>();
    [SerializeField] private DailyQuestViewController dailyQuestViewController;

    public bool PlayResultsAnimation { get; set; }

    public void SetHighScoreAchieved(bool achieved)
    {
        objectHighScore.SetActive(achieved);
    }

    public void SetResultsReasonText(bool isPlayerDead)
    {
        objectReasonDead.SetActive(isPlayerDead);
        objectReasonFinished.SetActive(!isPlayerDead);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        if (!PlayResultsAnimation)
        {
            return;
        }
        PlayResultsAnimation = false;
        foreach (TSEffectsGroup effect in resultsAnimation)
        {
            effect.ResetTweensManual();
            effect.Play(true);
        }
    }

    public void OnContinueButtonClick()
    {
        if (dailyQuestViewController != null && URQuestManager.IsDailyQuestEnabled)
        {
            NavigationController.PushViewController(dailyQuestViewController);
            return;
        }
        Singleton<GameController>.Instance.NavigateToMainMenuFromGame();
    }
}
