/// <summary>
/// Short-backed enums for achievements, daily bonus days, upgrade levels and challenge tiers, plus
/// two small kind enums. Each identifier enum puts None at 0, so a day, level or tier number equals
/// its numeric value: Day3 is 3 and Level20 is 20. Every member carries an Identifier text.
/// RewardDataIdentifier derives its values from DailyBonusIdentifier, AchievementIdentifier and
/// DailyScoreChallengeIdentifier. Reordering or inserting members here therefore shifts those
/// reward values too.
/// </summary>
public enum AchievementIdentifier : short
{
	[Identifier("None")]						None,
	/// <summary>
	/// The explicit 1 matches what None at 0 would give anyway, so the achievements run from 1
	/// (Tutorialcomplete) to 17 (UnlockGoldLeague).
	/// </summary>
	[Identifier("Tutorial complete")]			Tutorialcomplete = 1,
	[Identifier("First 3 Star Race")]			First3StarRace,
	[Identifier("World 1 Complete")]			World1Complete,
	[Identifier("World 1 All Stars")]			World1AllStars,
	[Identifier("VIP")]							VIP,
	[Identifier("First Ride")]					FirstRide,
	/// <summary>
	/// The Identifier text here is "First Character", while the member is PurchaseACharacter.
	/// </summary>
	[Identifier("First Character")]				PurchaseACharacter,
	[Identifier("Max Out A Ride")]				MaxOutARide,
	[Identifier("Max Out A Character")]			MaxOutACharacter,
	[Identifier("Share Level")]					ShareLevel,
	[Identifier("Finish Shared Level")]			FinishSharedLevel,
	[Identifier("No Death Finish")]				NoDeathFinish,
	[Identifier("Tripple Flip")]				TrippleFlip,
	[Identifier("One Hundred Thousand Gold")]	OneHundredThousandGold,
	[Identifier("One Thousand Collateral Damage")]	OneThousandCollateralDamage,
	[Identifier("Unlock Silver League")]		UnlockSilverLeague,
	/// <summary>
	/// RewardDataIdentifier ties only its first achievement reward to Tutorialcomplete and counts
	/// up from there. A member inserted here must be inserted at the same spot there, or later
	/// rewards pair with the wrong achievement.
	/// </summary>
	[Identifier("Unlock Gold League")]			UnlockGoldLeague
}

/// <summary>
/// Day1 to Day7 are 1 to 7, and RewardDataIdentifier reuses these values, so the reward for day N
/// has value N.
/// </summary>
public enum DailyBonusIdentifier : short
{
	[Identifier("None")]						None,
	[Identifier("Day 1")]						Day1,
	[Identifier("Day 2")]						Day2,
	[Identifier("Day 3")]						Day3,
	[Identifier("Day 4")]						Day4,
	[Identifier("Day 5")]						Day5,
	[Identifier("Day 6")]						Day6,
	[Identifier("Day 7")]						Day7
}

/// <summary>
/// Level N has value N, from 1 to 20, with None at 0 below Level1. BalanceUpgradeIdentifier and
/// BoostUpgradeIdentifier below use the same layout.
/// </summary>
public enum AccelerationUpgradeIdentifier : short
{
	[Identifier("None")]						None,
	[Identifier("Level 1")]						Level1,
	[Identifier("Level 2")]						Level2,
	[Identifier("Level 3")]						Level3,
	[Identifier("Level 4")]						Level4,
	[Identifier("Level 5")]						Level5,
	[Identifier("Level 6")]						Level6,
	[Identifier("Level 7")]						Level7,
	[Identifier("Level 8")]						Level8,
	[Identifier("Level 9")]						Level9,
	[Identifier("Level 10")]					Level10,
	[Identifier("Level 11")]					Level11,
	[Identifier("Level 12")]					Level12,
	[Identifier("Level 13")]					Level13,
	[Identifier("Level 14")]					Level14,
	[Identifier("Level 15")]					Level15,
	[Identifier("Level 16")]					Level16,
	[Identifier("Level 17")]					Level17,
	[Identifier("Level 18")]					Level18,
	[Identifier("Level 19")]					Level19,
	[Identifier("Level 20")]					Level20
}

/// <summary>
/// Bronze, Silver and Gold are 1, 2 and 3, the same values as DailyScoreChallengeIdentifier.
/// </summary>
public enum DailyDistanceChallengeIdentifier : short
{
	[Identifier("None")]						None,
	[Identifier("Bronze")]						Bronze,
	[Identifier("Silver")]						Silver,
	[Identifier("Gold")]						Gold
}

/// <summary>
/// RewardDataIdentifier builds its league rewards from these values as 200 plus the tier, so Gold
/// (3) gives 203.
/// </summary>
public enum DailyScoreChallengeIdentifier : short
{
	[Identifier("None")]						None,
	[Identifier("Bronze")]						Bronze,
	[Identifier("Silver")]						Silver,
	[Identifier("Gold")]						Gold
}

public enum BalanceUpgradeIdentifier : short
{
	[Identifier("None")]						None,
	[Identifier("Level 1")]						Level1,
	[Identifier("Level 2")]						Level2,
	[Identifier("Level 3")]						Level3,
	[Identifier("Level 4")]						Level4,
	[Identifier("Level 5")]						Level5,
	[Identifier("Level 6")]						Level6,
	[Identifier("Level 7")]						Level7,
	[Identifier("Level 8")]						Level8,
	[Identifier("Level 9")]						Level9,
	[Identifier("Level 10")]					Level10,
	[Identifier("Level 11")]					Level11,
	[Identifier("Level 12")]					Level12,
	[Identifier("Level 13")]					Level13,
	[Identifier("Level 14")]					Level14,
	[Identifier("Level 15")]					Level15,
	[Identifier("Level 16")]					Level16,
	[Identifier("Level 17")]					Level17,
	[Identifier("Level 18")]					Level18,
	[Identifier("Level 19")]					Level19,
	[Identifier("Level 20")]					Level20
}

public enum BoostUpgradeIdentifier : short
{
	[Identifier("None")]						None,
	[Identifier("Level 1")]						Level1,
	[Identifier("Level 2")]						Level2,
	[Identifier("Level 3")]						Level3,
	[Identifier("Level 4")]						Level4,
	[Identifier("Level 5")]						Level5,
	[Identifier("Level 6")]						Level6,
	[Identifier("Level 7")]						Level7,
	[Identifier("Level 8")]						Level8,
	[Identifier("Level 9")]						Level9,
	[Identifier("Level 10")]					Level10,
	[Identifier("Level 11")]					Level11,
	[Identifier("Level 12")]					Level12,
	[Identifier("Level 13")]					Level13,
	[Identifier("Level 14")]					Level14,
	[Identifier("Level 15")]					Level15,
	[Identifier("Level 16")]					Level16,
	[Identifier("Level 17")]					Level17,
	[Identifier("Level 18")]					Level18,
	[Identifier("Level 19")]					Level19,
	[Identifier("Level 20")]					Level20
}

/// <summary>
/// Balance is 0, Boost is 1 and Special is 2, with no None member.
/// </summary>
public enum CharacterStatType
{
	Balance,
	Boost,
	Special
}

/// <summary>
/// Character is 0 and Ride is 1, so an unset field reads as Character.
/// </summary>
public enum IdentifierType
{
	Character,
	Ride
}
