// The daily challenge screen of the main menu (leaderboard). src only pushes it (MainMenuViewController).
using TSGUI;

public class DailyChallengeViewController : TSViewController
{
}
