/// <summary>
/// Serialized distance challenge row as stored; the league is taken from the inherited identifier.
/// </summary>
[System.Serializable]
public class DailyDistanceChallengeRecordRaw : DataSheetRecordRaw
{
	public int unlocklevel;
	public int tracksegments;
	public int targetdistance;
	public string rewarddataidentifierwinner;
	public int experiencewinner;
    public int experienceloser;
    public float timerduration;
}
