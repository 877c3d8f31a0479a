// The level editor's screen over the race HUD. src only pushes it (GameHUDViewController.ShowLevelEditor).
using TSGUI;

public class LevelEditorViewController : TSViewController
{
}
