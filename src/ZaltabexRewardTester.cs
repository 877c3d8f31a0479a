/*
 * Test harness whose button handlers play background effect groups and push or pop a test view or
 * the reward navigation controller on the main navigation controller.
 */
using TSGUI;
using UnityEngine;

public class ZaltabexRewardTester : MonoBehaviour
{
    [SerializeField]
    private TSEffectsGroup backgroundIn;
    [SerializeField]
    private TSEffectsGroup backgroundOut;
    [SerializeField]
    private TSViewController testViewController;
    [SerializeField, ReadOnlyAttribute]
    private TSNavigationController rewardController;
    [SerializeField, ReadOnlyAttribute]
    private TSNavigationController navigationController;

    /// <summary>
    /// Shared by the view and reward handlers, so only one of them can be shown at a time and each
    /// push needs a matching out press first.
    /// </summary>
    private bool showingAView = false;

    public void OnBackgroundInPress()
    {
        this.backgroundIn.Play(true);
    }

    public void OnBackgroundOutPress()
    {
        this.backgroundOut.Play(true);
    }

    public void OnVCInPress()
    {
        if (!showingAView)
        {
            this.navigationController.PushViewController(this.testViewController, true);
            showingAView = true;
        }
    }

    public void OnVCOutPress()
    {
        if (showingAView)
        {
            this.navigationController.PopViewController(true);
            showingAView = false;
        }
    }

    public void OnRewardInPress()
    {
        if (!showingAView)
        {
            // Pushed onto navigationController, but OnRewardOutPress pops a view through
            // rewardController itself.
            this.navigationController.PushNavigationController(this.rewardController, true, true);
            showingAView = true;
        }
    }

    public void OnRewardOutPress()
    {
        if (showingAView)
        {
            this.rewardController.PopViewController(true);
            showingAView = false;
        }
    }
}
