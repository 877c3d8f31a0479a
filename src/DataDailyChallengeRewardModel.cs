using System.Collections.Generic;

/// <summary>
/// The daily challenge prizes table of the parsed data sheet (ParsedDataSheet.DailyChallengeRewards).
/// </summary>
[System.Serializable]
public class DataDailyChallengeRewardModel
{
	public List<DataDailyChallengeReward> data = new List<DataDailyChallengeReward>();

	public DataDailyChallengeRewardModel(List<DataDailyChallengeReward> data)
	{
		this.data = data ?? new List<DataDailyChallengeReward>();
	}

	/// <summary>
	/// The prize of a rank in a league; null when no row covers it.
	/// </summary>
	public DataReward GetRewardByRankAndLeague(int rank, DailyChallengeLeague league)
	{
		DataDailyChallengeReward row = data.Find(r => r != null && r.league == league && rank >= r.rankFrom && rank <= r.rankTo);
		return row != null ? new DataReward(row.diamondAmount, row.goldAmount, row.xpAmount, 0, row.otherPrizes) : null;
	}
}
