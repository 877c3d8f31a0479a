/// <summary>
/// Parsed balance upgrade row: raw costs, level and balance are copied over, allowadvideo becomes a
/// bool, and upgradeRecord points at the sheet record that upgradeidentifier names.
/// </summary>
public class BalanceUpgradeRecord : DataSheetRecord<BalanceUpgradeRecordRaw, BalanceUpgradeIdentifier>
{
	public BalanceUpgradeRecord(BalanceUpgradeRecordRaw recordRaw) : base(recordRaw) { }


	public int diamondCost { get; private set; }
	public int goldCost { get; private set; }
	public bool allowAdVideo { get; private set; }

	public int upgradeLevel { get; private set; }
	public int balance { get; private set; }

	public BalanceUpgradeRecord upgradeRecord { get; private set; }

	public override void ParseDataRaw()
	{
		diamondCost = recordRaw.diamondcost;
		goldCost = recordRaw.goldcost;
		allowAdVideo = recordRaw.allowadvideo.ConvertToBool();
		upgradeLevel = recordRaw.upgradelevel;
		balance = recordRaw.balance;

		// Leaves upgradeRecord as it was when the identifier is the enum default, unparsable or
		// absent.
		BalanceUpgradeRecord upgradeRecord;
		if (DataSheetManager.BalanceUpgradeModel.TryGetDataSheetRecord(recordRaw.upgradeidentifier, out upgradeRecord))
		{
			this.upgradeRecord = upgradeRecord;
		}
	}
}
