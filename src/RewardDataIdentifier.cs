/// <summary>
/// Gives rewards numbers derived from the other identifier enums, in three bands. Daily bonus days
/// take 1 to 7. Achievements take their achievement value plus 100, which is 101 to 117. Challenge
/// league tiers take 200 plus the tier, which is 201 to 203. Subtracting a band's offset gives back
/// the source value, so AchievementVIP (105) maps to VIP (5). Every member carries an Identifier
/// text.
/// </summary>
public enum RewardDataIdentifier : short
{
	[Identifier("None")]										None,
	
	/// <summary>
	/// Each day reward equals its DailyBonusIdentifier value, so Day3Reward is 3.
	/// </summary>
	[Identifier("Day 1 Reward")]								Day1Reward = (short)DailyBonusIdentifier.Day1,
	[Identifier("Day 2 Reward")]								Day2Reward = (short)DailyBonusIdentifier.Day2,
	[Identifier("Day 3 Reward")]								Day3Reward = (short)DailyBonusIdentifier.Day3,
	[Identifier("Day 4 Reward")]								Day4Reward = (short)DailyBonusIdentifier.Day4,
	[Identifier("Day 5 Reward")]								Day5Reward = (short)DailyBonusIdentifier.Day5,
	[Identifier("Day 6 Reward")]								Day6Reward = (short)DailyBonusIdentifier.Day6,
	[Identifier("Day 7 Reward")]								Day7Reward = (short)DailyBonusIdentifier.Day7,
	
	[Identifier("Achievement Tutorial complete")]				AchievementTutorialcomplete = (short)AchievementIdentifier.Tutorialcomplete + 100,
	/// <summary>
	/// This and the following achievement rewards have no explicit value and count up by one from
	/// 101. AchievementUnlockGoldLeague is therefore 117 only while this list keeps the same order
	/// and length as AchievementIdentifier.
	/// </summary>
	[Identifier("Achievement First 3 Star Race")]				AchievementFirst3StarRace,
	[Identifier("Achievement World 1 Complete")]				AchievementWorld1Complete,
	[Identifier("Achievement World 1 All Stars")]				AchievementWorld1AllStars,
	[Identifier("Achievement VIP")]								AchievementVIP,
	[Identifier("Achievement First Ride")]						AchievementFirstRide,
	[Identifier("Achievement Purchase A Character")]			AchievementPurchaseACharacter,
	[Identifier("Achievement Max Out A Ride")]					AchievementMaxOutARide,
	[Identifier("Achievement Max Out A Character")]				AchievementMaxOutACharacter,
	[Identifier("Achievement Share Level")]						AchievementShareLevel,
	[Identifier("Achievement Finish Shared Level")]				AchievementFinishSharedLevel,
	[Identifier("Achievement No Death Finish")]					AchievementNoDeathFinish,
	[Identifier("Achievement Tripple Flip")]					AchievementTrippleFlip,
	[Identifier("Achievement One Hundred Thousand Gold")]		AchievementOneHundredThousandGold,
	[Identifier("Achievement One Thousand Collateral Damage")]	AchievementOneThousandCollateralDamage,
	[Identifier("Achievement Unlock Silver League")]			AchievementUnlockSilverLeague,
	[Identifier("Achievement Unlock Gold League")]				AchievementUnlockGoldLeague,
	
	/// <summary>
	/// These values come from DailyScoreChallengeIdentifier: Bronze (1) gives 201, Silver gives 202
	/// and Gold (3) gives 203.
	/// </summary>
	[Identifier("Challenge League Bronze")]						TimeChallengeLeagueBronze = 200 + (short)DailyScoreChallengeIdentifier.Bronze,
	[Identifier("Challenge League Silver")]						TimeChallengeLeagueSilver = 200 + (short)DailyScoreChallengeIdentifier.Silver,
	[Identifier("Challenge League Gold")]						TimeChallengeLeagueGold = 200 + (short)DailyScoreChallengeIdentifier.Gold
	
}
