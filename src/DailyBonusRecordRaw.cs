/*
 * Serialized daily bonus row; its ride flag stays a string here.
 */
using System;

[Serializable]
public class DailyBonusRecordRaw : DataSheetRecordRaw
{
	public int daynumber;
	public string rewarddataidentifier;
    public string unlocknextavailableride;
}
