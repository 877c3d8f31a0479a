/// <summary>
/// Holds the separator, prefixes and fixed keys for reward strings. It also holds the powerup texts
/// that PowerupType's Identifier attributes repeat.
/// </summary>
public static class RewardIdentifiers {

	/// <summary>
	/// Being a char rather than a string, it can be passed straight to string.Split.
	/// </summary>
	public const char REWARD_SEPERATOR = ',';
	public const string REWARD_DAILYCHALLENGELEAGUE_PREFIX = "DCL_";
	public const string REWARD_PACK_PREFIX = "PACK_";
	public const string REWARD_PRIZEWHEEL_PREFIX = "PW_";
	public const string REWARD_RIDE_PREFIX = "RI_";
	public const string REWARD_CHARACTER_PREFIX = "CH_";
	/// <summary>
	/// Built from the prefixes at compile time, so these are "RI_ALL" and "CH_ALL". Changing a
	/// prefix changes them too.
	/// </summary>
	public const string REWARD_ALLRIDES = REWARD_RIDE_PREFIX + "ALL";
	public const string REWARD_ALLCHARACTERS = REWARD_CHARACTER_PREFIX + "ALL";
	public const string REWARD_AD_SELECTION_SCREEN = "advertisement_watchvideo_selection";

	public const string POWERUP_TURBO = "PU_SuperTurbo";
	public const string POWERUP_SHIELD = "PU_Shield";
	public const string POWERUP_COINDOUBLER = "PU_CoinDoubler";
	public const string POWERUP_SUPERHERO = "PU_SuperHero";

	public const string GOLD = "gold";
	public const string DIAMOND = "diamond";
	public const string XP = "xp";
	public const string SCORE = "score";
	public const string QUESTIONMARK = "questionmark";
	public const string CHARACTER = "character";
	public const string RIDE = "ride";
	public const string PRIZEWHEEL = "prizewheel";
	public const string PACK = "pack";
	public const string OTHER = "otherprizes";
	public const string DAILYCHALLENGELEAGUE = "dailychallengeleague";
	public const string NOADSPRODUCT = "NoAds";
	public const string DAY_7_BONUS = "day_7_bonus";

}
