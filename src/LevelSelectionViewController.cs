// The level selection (world map) screen. src only pushes it (MainMenuViewController) and keeps a reference to it (ViewControllerReferencer).
using TSGUI;

public class LevelSelectionViewController : TSViewController
{
}
