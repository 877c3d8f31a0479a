/// <summary>
/// Powerup type numbers of the data sheet. PowerupType takes its values from these, matching the
/// order of the identifier enum (None = 0, Shield, CoinDoubler, Turbo, SuperHero).
/// </summary>
public static class DataPowerupPack
{
	public const int POWERUP_TYPE_SHIELD = 1;
	public const int POWERUP_TYPE_COINDOUBLER = 2;
	public const int POWERUP_TYPE_TURBO = 3;
	public const int POWERUP_TYPE_SUPERHERO = 4;
}
