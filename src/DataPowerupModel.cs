using System.Collections.Generic;

/// <summary>
/// The powerups table of the parsed data sheet (ParsedDataSheet.Powerups).
/// </summary>
[System.Serializable]
public class DataPowerupModel
{
	public List<DataPowerup> data = new List<DataPowerup>();

	public DataPowerupModel(List<DataPowerup> data)
	{
		this.data = data ?? new List<DataPowerup>();
	}

	public DataPowerup GetPowerupByIdentifier(string identifier)
	{
		return data.Find(p => p != null && p.type == identifier);
	}
}
