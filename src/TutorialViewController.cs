// The tutorial's character selection screen the main menu pushes while the tutorial is due. The tutorial's own
// screens and scene are not among these scripts; the player may skip it (the PopupSkipTutorial dialog): the tutorial counts as
// played, and the menu opens anew as for a player who has played it.
using TSGUI;

public class TutorialViewController : TSViewController
{
    public void OnSkipTutorialButtonClick()
    {
        PopupUtil.Show(PopupUtil.POPUP_SKIP_TUTORIAL, () =>
        {
            GameController.PlayerData.didPlayTutorial = true;
            Singleton<GameController>.Instance.SavePlayerData();
            Singleton<GameController>.Instance.LoadMainMenuScene(true, true);
        }, null);
    }
}
