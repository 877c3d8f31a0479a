// The screen shown after test-driving a user-created level. The game only pushes it (GameHUDViewController.ShowTestComplete).
using TSGUI;

public class TestCompleteViewController : TSViewController
{
}
