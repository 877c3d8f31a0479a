using System.Collections.Generic;

/// <summary>
/// The store items table of the parsed data sheet (ParsedDataSheet.StoreItems).
/// </summary>
[System.Serializable]
public class DataStoreItemModel
{
	public List<DataStoreItem> data = new List<DataStoreItem>();

	public DataStoreItemModel(List<DataStoreItem> data)
	{
		this.data = data ?? new List<DataStoreItem>();
	}

	/// <summary>
	/// The offer product of the item with that limited-offer key; empty when there is none.
	/// </summary>
	public string GetStoreIAPByLimitedOffeyKey(string limitedOfferKey)
	{
		DataStoreItem item = data.Find(i => i != null && i.limitedOfferKey == limitedOfferKey);
		return item != null ? item.limitedOfferIap : string.Empty;
	}

	/// <summary>
	/// The item sold through that product, as its regular or its offer product; null when none is.
	/// </summary>
	public DataStoreItem GetStoreItemByIAP(string iap)
	{
		if (string.IsNullOrEmpty(iap)) { return null; }
		return data.Find(i => i != null && (i.iap == iap || i.limitedOfferIap == iap));
	}
}
