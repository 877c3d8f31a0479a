// The in-race pause screen, pushed by GameHUDViewController.ShowPause. Resume (or Back) closes it and the race goes on.
using TSGUI;

public class PausedViewController : TSViewController
{
    public void OnResumeButtonClick()
    {
        if (IsInTransition)
        {
            return;
        }
        NavigationController.PopViewController(true);
        SingleSceneSingleton<LevelManager>.Instance.ResumeGame();
    }

    public override void Back()
    {
        OnResumeButtonClick();
    }
}
