using System.Collections.Generic;

/// <summary>
/// The levels table of the parsed data sheet (ParsedDataSheet.Levels). Level indexes are the level ids.
/// </summary>
[System.Serializable]
public class DataLevelModel
{
	public List<DataLevel> data = new List<DataLevel>();

	public DataLevelModel(List<DataLevel> data)
	{
		this.data = data ?? new List<DataLevel>();
	}

	public int LevelCount { get { return data.Count; } }

	private DataLevel Get(int levelIndex)
	{
		return data.Find(l => l != null && l.id == levelIndex);
	}

	public List<DataLevel> GetAllLevelsForWorld(int worldId)
	{
		return data.FindAll(l => l != null && l.worldId == worldId);
	}

	public string GetLevelName(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		return level != null ? level.name : string.Empty;
	}

	/// <summary>
	/// A level past the last one belongs to the last level's world, one before the first to the first
	/// level's world.
	/// </summary>
	public int GetWorldIndexForLevelIndex(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		if (level == null && data.Count > 0)
		{
			level = levelIndex > data[data.Count - 1].id ? data[data.Count - 1] : data[0];
		}
		return level != null ? level.worldId : 1;
	}

	/// <summary>
	/// The star thresholds of the level; empty for an unknown level.
	/// </summary>
	public long[] GetStarScoreRequirements(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		if (level == null || string.IsNullOrEmpty(level.starRequirements)) { return new long[0]; }
		string[] values = level.starRequirements.DatasheetSplit();
		long[] result = new long[values.Length];
		for (int i = 0; i < values.Length; i++) { long.TryParse(values[i], out result[i]); }
		return result;
	}

	public int GetTotalStars()
	{
		int total = 0;
		foreach (DataLevel level in data) { total += GetStarScoreRequirements(level.id).Length; }
		return total;
	}

	public string GetRecommendedRideById(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		return level != null ? level.recommendedRide : string.Empty;
	}

	public string GetRecommendedMaleCharacterById(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		return level != null ? level.recommendedMaleCharacter : string.Empty;
	}

	public string GetRecommendedFemaleCharacterById(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		return level != null ? level.recommendedFemaleCharacter : string.Empty;
	}

	public int GetRecommendedRideStats(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		return level != null ? level.recommendedRideStats : 0;
	}

	public int GetRecommendedCharacterStats(int levelIndex)
	{
		DataLevel level = Get(levelIndex);
		return level != null ? level.recommendedCharacterStats : 0;
	}
}
