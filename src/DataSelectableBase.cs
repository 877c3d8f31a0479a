/// <summary>
/// DataSelectable: a cell of the selection screen (ride, character, pack or VIP), as read from the data
/// sheet. A cellPackIndex of -1 means the item is in no pack; a goldUnlockLevel of -1 means it never
/// becomes buyable with gold. (This file holds DataSelectable; DataSelectable.cs holds its subclasses.)
/// </summary>
[System.Serializable]
public class DataSelectable
{
	public string identifier = string.Empty;
	public string name = string.Empty;
	public int goldCost;
	public int diamondCost;
	public int goldUnlockLevel = -1;
	public string iap = string.Empty;
	public bool showIfNotPurchased = true;
	public bool highlightEffect;
	public int cellPackIndex = -1;
	public ShadingType shadingType;

	public DataSelectable() { }

	/// <summary>
	/// Art folder under Resources, ending in a slash.
	/// </summary>
	protected virtual string ImageFolder { get { return "GUI/Selectables/"; } }

	public string GetLargeImagePath()
	{
		return ImageFolder + "Large/" + identifier;
	}

	public string GetSmallImagePath()
	{
		return ImageFolder + "Small/" + identifier;
	}

	/// <summary>
	/// The translation table holds each selectable's display name under its identifier.
	/// </summary>
	public string GetTranslationKey()
	{
		return identifier;
	}
}
