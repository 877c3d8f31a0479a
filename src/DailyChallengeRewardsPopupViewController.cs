// The daily challenge rewards popup the loading screen shows while a new challenge is checked for. src only pushes it (LoadSceneLoader).
using TSGUI;

public class DailyChallengeRewardsPopupViewController : TSViewController
{
}
