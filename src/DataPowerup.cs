/// <summary>
/// Data-sheet row of a powerup: its identifier (type, e.g. "PU_SuperTurbo"), price and whether using it
/// consumes one.
/// </summary>
[System.Serializable]
public class DataPowerup
{
	public string type = string.Empty;
	public int diamondCost;
	public bool isConsumable;
}
