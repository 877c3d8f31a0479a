// The screen shown at the end of a watched daily challenge run. The game only pushes it (GameHUDViewController.ShowGameResults).
using TSGUI;

public class RewatchDailyChallengeViewController : TSViewController
{
}
