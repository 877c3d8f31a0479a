// The tutorial's character selection screen the main menu pushes while the tutorial is due. src only pushes it.
using TSGUI;

public class TutorialViewController : TSViewController
{
}
