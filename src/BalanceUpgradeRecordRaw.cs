/// <summary>
/// Serialized balance upgrade row as stored, before BalanceUpgradeRecord parses it.
/// </summary>
[System.Serializable]
public class BalanceUpgradeRecordRaw : DataSheetRecordRaw
{
	public int diamondcost;
	public int goldcost;
	public string allowadvideo;
	public string upgradeidentifier;
	public int upgradelevel;
	public int balance;
}
