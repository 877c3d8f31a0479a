/// <summary>
/// Data-sheet row of a cooldown: how long, in seconds, the player's cooldown of that identifier runs.
/// Rows marked timeLimitedOffer are the limited-time offers that are (re)started on a new day or game
/// version; starterPack marks the starter pack's offer among them.
/// </summary>
[System.Serializable]
public class DataCooldownTime
{
	public string identifier = string.Empty;
	public int seconds;
	public bool timeLimitedOffer;
	public bool starterPack;
}
