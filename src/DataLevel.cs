/// <summary>
/// Data-sheet row of a campaign level. id is the level index the game uses (from 1); worldId is the
/// world it belongs to (from 1). starRequirements lists the finish times in seconds for one, two and
/// three stars, e.g. "60,45,30". The recommended stats are the sums of the three stat levels that a
/// ride or character should have for this level.
/// </summary>
[System.Serializable]
public class DataLevel
{
	public int id;
	public int worldId = 1;
	public string name = string.Empty;
	public string starRequirements = string.Empty;
	public string recommendedRide = string.Empty;
	public string recommendedMaleCharacter = string.Empty;
	public string recommendedFemaleCharacter = string.Empty;
	public int recommendedRideStats;
	public int recommendedCharacterStats;
}
