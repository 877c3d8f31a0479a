/// <summary>
/// Serialized boost upgrade row as stored, before BoostUpgradeRecord parses it into typed values.
/// </summary>
[System.Serializable]
public class BoostUpgradeRecordRaw : DataSheetRecordRaw
{
	public int diamondcost;
	public int goldcost;
	public string allowadvideo;
	public string upgradeidentifier;
	public int upgradelevel;
	public int boost;
	public int boostchain;
}
