// The daily challenge rewards popup the loading screen shows while a new challenge is checked for (LoadSceneLoader
// pushes it): the player's final rank in the challenge that ended and the prize it paid, once the server has answered.
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeRewardsPopupViewController : TSViewController
{
    [SerializeField] private Text textRank;
    [SerializeField] private Text textReward;

    private void Update()
    {
        DailyChallengeController challenge = Singleton<DailyChallengeController>.Instance;
        textRank.text = challenge.LastRank != null ? challenge.LastRank.Rank.ToString() : string.Empty;
        textReward.text = challenge.LastRankPrize != null ? challenge.LastRankPrize.ToString() : string.Empty;
    }
}
