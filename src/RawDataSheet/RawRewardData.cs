namespace RawDataSheet
{
	/// <summary>
	/// Raw row of the rewards sheet: amounts per currency and powerup, plus other prizes as a
	/// comma-separated list of identifiers.
	/// </summary>
	[System.Serializable]
	public class RawRewardData
	{
		public string identifier;
		public int diamondAmount;
		public int goldAmount;
		public int xpAmount;
		public int scoreAmount;
		public int coinDoublerAmount;
		public int shieldAmount;
		public int superHeroAmount;
		public string otherPrizes = string.Empty;
	}
}
