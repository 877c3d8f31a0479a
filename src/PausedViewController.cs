// The in-race pause screen. src only pushes it (GameHUDViewController.ShowPause).
using TSGUI;

public class PausedViewController : TSViewController
{
}
