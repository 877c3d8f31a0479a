// The daily challenge screen over the race HUD: before the race its start screen, whose start button closes it
// and hands over to the HUD's callback (which starts the race); after the race its results screen.
using System;
using TSGUI;
using UnityEngine;

public class IngameDailyChallengeViewController : TSViewController
{
    [SerializeField] private GameObject objectStartScreen;
    [SerializeField] private GameObject objectResultsScreen;

    public Action OnClickedStartButtonCallback;

    private bool isResultsScreen;

    public void SetIsResultsScreen(bool isResultsScreen)
    {
        this.isResultsScreen = isResultsScreen;
        objectStartScreen.SetActive(!isResultsScreen);
        objectResultsScreen.SetActive(isResultsScreen);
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
}
