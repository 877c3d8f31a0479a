/// <summary>
/// Serialized achievement row with a name, a reward identifier and per-game-type Game Center and
/// Google Play identifiers.
/// </summary>
[System.Serializable]
public class AchievementRecordRaw : DataSheetRecordRaw
{
    public string name;
	public string rewarddataidentifier;
	public string oggamecenteridentifier;
	public string oggoogleplayidentifier;
    public string usagamecenteridentifier;
    public string usagoogleplayidentifier;
    public string thrillgamecenteridentifier;
    public string thrillgoogleplayidentifier;
}
