namespace RawDataSheet
{
	/// <summary>
	/// Raw row of the daily quest grand prize sheet, one per chest type.
	/// </summary>
	[System.Serializable]
	public class RawDataDailyQuestGrandPrize
	{
		public string chestType;
		public int gold;
		public int diamonds;
		public int xp;
		public string otherPrize = string.Empty;
	}
}
