/*
 * Hands its own back action to the player stats view while the missions screen shows, and pops
 * this screen when that action runs. On appearing, it clears the new-achievement flag if player
 * data exists, and it reports the screen to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using TSGUI;
using System;
using I2.Loc;
using ExtensionMethods;
using UnityEngine.SceneManagement;

public sealed class MissionsViewController : TSViewController
{
    Action externalBackButtonAction;

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        UpdateUserValues();

        // The action is created once and kept, so the check in ViewWillDisappear compares against
        // the same delegate that was set here.
        if (externalBackButtonAction == null)
            externalBackButtonAction = OnExternalBackButtonClick;
        PlayerStatsViewController.CurrentBackAction = externalBackButtonAction;
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        if (GameController.PlayerData != null)
            GameController.PlayerData.Achievements.completedNewAchievement = false;
        
        UREvents.SetCurrentScreen("Missions");
    }

    public override void ViewWillDisappear(bool animated)
    {
        // Clear the shared back action only if it is still this screen's, so an action set by
        // another view in the meantime is left alone.
        if (PlayerStatsViewController.CurrentBackAction == externalBackButtonAction)
            PlayerStatsViewController.CurrentBackAction = null;

        base.ViewWillDisappear(animated);
    }

    void UpdateUserValues()
    {
    }

    void OnExternalBackButtonClick()
    {
        NavigationController.PopViewController(true);
    }
}
