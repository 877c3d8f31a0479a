/// <summary>
/// The kind of race being played; GameController.GameMode holds the current one.
/// </summary>
public enum GameMode
{
	Normal,
	Bonus,
	UserCreated,
	DailyChallenge,
	DailyScoreChallenge
}
