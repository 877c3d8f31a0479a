/// <summary>
/// Parsed acceleration upgrade row: copies the raw values, turns allowadvideo into a bool and links
/// upgradeRecord to the sheet record named by upgradeidentifier.
/// </summary>
public class AccelerationUpgradeRecord : DataSheetRecord<AccelerationUpgradeRecordRaw, AccelerationUpgradeIdentifier>
{
	public AccelerationUpgradeRecord(AccelerationUpgradeRecordRaw recordRaw) : base(recordRaw) { }


	public int diamondCost { get; private set; }
	public int goldCost { get; private set; }
	public bool allowAdVideo { get; private set; }

	public int upgradeLevel { get; private set; }
	public int acceleration { get; private set; }

	public AccelerationUpgradeRecord upgradeRecord { get; private set; }

	public override void ParseDataRaw()
	{
		diamondCost = recordRaw.diamondcost;
		goldCost = recordRaw.goldcost;
		allowAdVideo = recordRaw.allowadvideo.ConvertToBool();
		upgradeLevel = recordRaw.upgradelevel;
		acceleration = recordRaw.acceleration;

		// The lookup resolves because all records are built before any is parsed; an unresolved
		// identifier leaves upgradeRecord as it was.
		AccelerationUpgradeRecord upgradeRecord;
		if (DataSheetManager.AccelerationUpgradeModel.TryGetDataSheetRecord(recordRaw.upgradeidentifier, out upgradeRecord))
		{
			this.upgradeRecord = upgradeRecord;
		}
	}
}
