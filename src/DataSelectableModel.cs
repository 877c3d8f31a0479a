using System.Collections.Generic;

/// <summary>
/// Shared lookups of the ride and character tables of the parsed data sheet. Unknown identifiers give
/// null, 0, empty paths or the default shading rather than throwing.
/// </summary>
[System.Serializable]
public abstract class DataSelectableModel<T> where T : DataSelectable
{
	public List<T> data = new List<T>();

	protected DataSelectableModel(List<T> data)
	{
		this.data = data ?? new List<T>();
	}

	protected PlayerData PlayerData { get { return GameController.PlayerData; } }

	/// <summary>
	/// The first row of the sheet is the default selection.
	/// </summary>
	public T First { get { return data.Count > 0 ? data[0] : null; } }

	protected T Get(string identifier)
	{
		if (string.IsNullOrEmpty(identifier)) { return null; }
		return data.Find(d => d != null && d.identifier == identifier);
	}

	public int GetDiamondCost(string identifier)
	{
		T item = Get(identifier);
		return item != null ? item.diamondCost : 0;
	}

	public string GetLargeImagePath(string identifier)
	{
		T item = Get(identifier);
		return item != null ? item.GetLargeImagePath() : string.Empty;
	}

	public string GetSmallImagePath(string identifier)
	{
		T item = Get(identifier);
		return item != null ? item.GetSmallImagePath() : string.Empty;
	}

	public ShadingType GetOverrideMaterialForIdentfier(string identifier)
	{
		T item = Get(identifier);
		return item != null ? item.shadingType : ShadingType.Default;
	}

	protected string GetLocalizedName(string identifier)
	{
		T item = Get(identifier);
		return item != null ? TSLocalization.GetTranslation(item.GetTranslationKey()) : identifier;
	}

	/// <summary>
	/// The first item in sheet order that is shown in the shop, is not sold for real money only, and
	/// that the player does not own yet; empty when there is none.
	/// </summary>
	protected string GetNextLocked(System.Func<string, bool> isUnlocked)
	{
		T item = data.Find(d => d != null && d.showIfNotPurchased && string.IsNullOrEmpty(d.iap) && !isUnlocked(d.identifier));
		return item != null ? item.identifier : string.Empty;
	}
}
