/// <summary>
/// Data-sheet row of a daily challenge prize: what the ranks rankFrom..rankTo of a league win.
/// </summary>
[System.Serializable]
public class DataDailyChallengeReward
{
	public DailyChallengeLeague league;
	public int rankFrom;
	public int rankTo;
	public int goldAmount;
	public int diamondAmount;
	public int xpAmount;
	public string otherPrizes = string.Empty;
}
