namespace RawDataSheet
{
	/// <summary>
	/// Raw row of the special offer sheet: what is offered (type, amount), what skipping the ad costs
	/// (costType, costAmount) and the weight of the row in tier 1.
	/// </summary>
	[System.Serializable]
	public class RawDataSpecialOfferRow
	{
		public string type;
		public int amount;
		public string costType;
		public int costAmount;
		public int tier1;
	}
}
