/// <summary>
/// Serialized acceleration upgrade row, kept as stored until AccelerationUpgradeRecord parses it.
/// </summary>
[System.Serializable]
public class AccelerationUpgradeRecordRaw : DataSheetRecordRaw
{
	public int diamondcost;
	public int goldcost;
	public string allowadvideo;
	public string upgradeidentifier;
	public int upgradelevel;
	public int acceleration;
}
