/// <summary>
/// Daily challenge leagues. The names double as the row identifiers of the daily challenge sheets
/// ("Bronze", "Silver", "Gold"), and the values equal the sheets' identifier numbers.
/// </summary>
public enum DailyChallengeLeague
{
	Bronze = 1,
	Silver = 2,
	Gold = 3
}
