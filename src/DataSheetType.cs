/// <summary>
/// Names the data sheet kinds, each tagged with an Identifier text in capitals. Members take the
/// values 0 to 10 in declaration order. There is no None member, so an unset DataSheetType field
/// reads as DailyBonus.
/// </summary>
public enum DataSheetType {
	
	[Identifier("DAILY BONUS")]			DailyBonus, 
	[Identifier("ACHIEVEMENTS")]		Achievement, 
	[Identifier("REWARD DATA")]			RewardData,
	[Identifier("DAILY DISTANCE CHALLENGE LEAGUE")]	DailyDistanceChallenge,
	[Identifier("DAILY SCORE CHALLENGE LEAGUE")]	DailyScoreChallenge,
	[Identifier("SPECIAL UPGRADES")]	SpecialUpgrade, 
	[Identifier("SPEED UPGRADES")]		SpeedUpgrade, 
	[Identifier("ACCELERATION UPGRADES")]	AccelerationUpgrade, 
	[Identifier("BALANCE UPGRADES")]	BalanceUpgrade, 
	[Identifier("BOOST UPGRADES")]		BoostUpgrade, 
	[Identifier("STRENGTH UPGRADES")]	StrengthUpgrade, 
}
