// The level editor's screen over the race HUD. The game only pushes it (GameHUDViewController.ShowLevelEditor).
using TSGUI;

public class LevelEditorViewController : TSViewController
{
}
