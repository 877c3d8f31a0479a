/// <summary>
/// Where a reward comes from, for the reward flow and analytics.
/// </summary>
public enum RewardSource
{
	IAP,
	IAPPack,
	DailyBonus,
	DailyQuest,
	DailyQuestGrandPrizeChest,
	Achievement,
	OfferWall,
	SuperPrize,
	SpecialOffer,
	FacebookConnect,
	RewardDoubler,
	DailyChallenge
}
