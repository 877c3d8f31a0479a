/// <summary>
/// Parsed boost upgrade row: copies costs, level, boost and boostChain, converts allowadvideo to a
/// bool and links upgradeRecord to another record of this sheet.
/// </summary>
public class BoostUpgradeRecord : DataSheetRecord<BoostUpgradeRecordRaw, BoostUpgradeIdentifier>
{
	public BoostUpgradeRecord(BoostUpgradeRecordRaw recordRaw) : base(recordRaw) { }


	public int diamondCost { get; private set; }
	public int goldCost { get; private set; }
	public bool allowAdVideo { get; private set; }

	public int upgradeLevel { get; private set; }
	public int boost { get; private set; }

	public int boostChain { get; private set; }

	public BoostUpgradeRecord upgradeRecord { get; private set; }

	public override void ParseDataRaw()
	{
		diamondCost = recordRaw.diamondcost;
		goldCost = recordRaw.goldcost;
		allowAdVideo = recordRaw.allowadvideo.ConvertToBool();
		upgradeLevel = recordRaw.upgradelevel;
		boost = recordRaw.boost;
		boostChain = recordRaw.boostchain;

		// Looks the sheet up through the static manager, which works during loading because all
		// records exist before parsing starts.
		BoostUpgradeRecord upgradeRecord;
		if (DataSheetManager.BoostUpgradeModel.TryGetDataSheetRecord(recordRaw.upgradeidentifier, out upgradeRecord))
		{
			this.upgradeRecord = upgradeRecord;
		}
	}
}
