using System.Collections.Generic;

/// <summary>
/// The player levels table of the parsed data sheet (ParsedDataSheet.UserLevels), in rising order.
/// </summary>
[System.Serializable]
public class DataUserLevelModel
{
	public List<DataUserLevel> data = new List<DataUserLevel>();

	public DataUserLevelModel(List<DataUserLevel> data)
	{
		this.data = data ?? new List<DataUserLevel>();
	}

	public int MaximumLevel
	{
		get
		{
			int max = 0;
			foreach (DataUserLevel row in data) { if (row != null && row.level > max) { max = row.level; } }
			return max;
		}
	}
}
