/// <summary>
/// Serialized score challenge row; the league comes from the inherited identifier field.
/// </summary>
[System.Serializable]
public class DailyScoreChallengeRecordRaw : DataSheetRecordRaw
{
	public int unlocklevel;
	public int maxscoredifference;
	public int targetscore;
	public string rewarddataidentifierwinner;
	public int experiencewinner;
    public int experienceloser;
    public float timerduration;
}
