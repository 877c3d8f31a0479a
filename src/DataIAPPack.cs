/// <summary>
/// Data-sheet row of a real-money pack. Its contents are the Rewards row named packRewardKey. iap is the
/// store product; iapOldPrice an optional product whose price is shown struck through. While the
/// player's cooldown named limitedOfferKey runs, the pack sells through limitedOfferIap and iap's
/// price becomes the old price.
/// </summary>
[System.Serializable]
public class DataIAPPack
{
	public int id;
	public string identifier = string.Empty;
	public PackType type;
	public bool active = true;
	public bool starterPack;
	public string iap = string.Empty;
	public string iapOldPrice = string.Empty;
	public string limitedOfferKey = string.Empty;
	public string limitedOfferIap = string.Empty;
	public string packRewardKey = string.Empty;
	public string titleKey = string.Empty;
	public string promotionalTextKey = string.Empty;
	public string ribbonTextKey = string.Empty;
	public bool highlightCell;
	public bool shouldShowBanner;
	public bool showAnimatedPreview;
	public bool sexSpecificReward;
	public ShadingType shadingType;

	public bool IsStarterPack()
	{
		return starterPack;
	}

	private bool IsLimitedOfferRunning()
	{
		return !string.IsNullOrEmpty(limitedOfferKey) && !string.IsNullOrEmpty(limitedOfferIap)
			&& GameController.PlayerData != null && GameController.PlayerData.CooldownTimes.IsOnCooldown(limitedOfferKey);
	}

	/// <summary>
	/// The product the pack sells through now.
	/// </summary>
	public string GetNewIAPPrice()
	{
		return IsLimitedOfferRunning() ? limitedOfferIap : iap;
	}

	/// <summary>
	/// The product whose price is shown as the old price; equal to GetNewIAPPrice when there is none.
	/// </summary>
	public string GetOldIAPPrice()
	{
		if (IsLimitedOfferRunning()) { return iap; }
		return string.IsNullOrEmpty(iapOldPrice) ? iap : iapOldPrice;
	}
}
