/*
 * Fills one offer panel's widgets from a reward or a currency cost. SetSpriteValues must run
 * before SetNoAdsCurrencyValues, because the cost icon comes from the two stored sprites.
 * SetReward picks the reward icon and amount text from whether the reward value is numeric.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GiftPanel
{
	public GameObject ParentObj;
    public SpecialOfferTier GiftTierType;
	public Image RewardImg;
    public Image CostImg;
    public Text AmountText;
	public Text CostText;
	public Button WatchAdsButton;

	private Sprite diamondIconSprite;
	private Sprite goldIconSprite;

	[HideInInspector]
	public string RewardType;
	
	public void SetSpriteValues(Sprite diamondIconSprite, Sprite goldIconSprite)
	{
		this.diamondIconSprite = diamondIconSprite;
		this.goldIconSprite = goldIconSprite;
	}

	public void SetReward(SingleReward currentReward)
	{
		// If rewardValue parses as an integer (e.g. "250"), the icon is looked up by rewardType
		// and "250" is shown. Otherwise rewardValue itself is the icon key and the amount text is
		// blanked.
		string iconKey = currentReward.rewardValue;
		int rewardAmount = 0;
		if (int.TryParse(currentReward.rewardValue, out rewardAmount))
		{
			iconKey = currentReward.rewardType;
		}

		RewardType = currentReward.rewardType;

		RewardImg.sprite = RewardManager.GetSprite(SpriteSize.Large, currentReward.rewardType, iconKey);

		if (AmountText != null)
		{
			if (currentReward.rewardType != iconKey)
			{
				AmountText.text = string.Empty;
			}
			else
			{
				AmountText.text = rewardAmount.ToString();
			}
		}
	}

	public void SetNoAdsCurrencyValues(URCurrency currency)
	{
		Sprite sprite = null;
		switch (currency.TypeEnum)
		{
			case CurrencyType.Gold:
				sprite = goldIconSprite;
				break;
			case CurrencyType.Diamonds:
				sprite = diamondIconSprite;
				break;
		}

		// Native size is applied only when the icon actually changes. Repeated calls with the same
		// currency therefore keep the current layout. A currency other than gold or diamonds sets
		// a null sprite.
		bool setSize = CostImg.sprite != sprite;

		CostImg.sprite = sprite;

		if (setSize)
		{
			CostImg.SetNativeSize();
		}

		CostText.text = currency.Amount.ToString();
	}
}
