// The level selection (world map) screen that the main menu's play button opens over the level selection scenes.
// A level's button picks that level, if it is open (levels open one after another), and opens the ride and
// character selection for a normal race, as the main menu does when it routes the player back to a level.
using TSGUI;

public class LevelSelectionViewController : TSViewController
{
    public void OnLevelButtonClick(int levelIndex)
    {
        PlayerData playerData = GameController.PlayerData;
        if (levelIndex < 1 || levelIndex > playerData.LevelScores.GetLastUnlockedLevelBasedOnPlayerLevelAndScores())
        {
            return;
        }
        playerData.selectedLevelIndex = levelIndex;
        playerData.SelectedWorldIndex = GameController.DataSheet.Levels.GetWorldIndexForLevelIndex(levelIndex);
        ViewControllerReferencer.SelectionViewController.SetSelection(LevelSelectionType.Normal, SelectionType.Character);
        NavigationController.PushViewController(ViewControllerReferencer.SelectionViewController);
    }
}
