/// <summary>
/// Data-sheet row of a player level: the total experience needed to reach it.
/// </summary>
[System.Serializable]
public class DataUserLevel
{
	public int level;
	public int xp;
}
