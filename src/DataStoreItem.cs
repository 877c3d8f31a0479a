/// <summary>
/// Data-sheet row of a store item: value units of its category ("gold" or "diamonds") sold for
/// diamonds, gold or the real-money product iap. While the player's cooldown named limitedOfferKey
/// runs, the item is offered through limitedOfferIap.
/// </summary>
[System.Serializable]
public class DataStoreItem
{
	public string identifier = string.Empty;
	public string category = string.Empty;
	public string storeCellType = string.Empty;
	public int value;
	public int costDiamonds;
	public int costGold;
	public string iap = string.Empty;
	public string limitedOfferKey = string.Empty;
	public string limitedOfferIap = string.Empty;
	public string discount = string.Empty;
}
