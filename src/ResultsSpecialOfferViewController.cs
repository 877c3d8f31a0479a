/*
 * Runs the results-screen special offer, where each gift panel is bound to one tier. The offer for
 * a tier is generated randomly the first time it is asked for, then cached for this controller's
 * lifetime, so display, purchase and reward all use the same offer. Rewarded-ad availability
 * callbacks show or hide the watch-ad buttons and fill in the currency cost when no ad is
 * available. Claiming a tier by ad or by currency grants its reward, records the tier as completed
 * and hides its panel.
 */
using System.Collections.Generic;
using ExtensionMethods;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class ResultsSpecialOfferViewController : TSViewController
{
	#region SerializeFields
	[Header("Sprites")]
	[SerializeField]
	private Sprite diamondIconSprite;
	[SerializeField]
	private Sprite goldIconSprite;
	
	[Header("Texts")]
	[SerializeField]
	private Text goldText;
	[SerializeField]
	private Text diamondsText;

	[Header("External")]
	[SerializeField]
	private IAPInstantBuyCurrencyPopupView instantBuyCurrencyPopup;

	[Header("Panels")]
	[SerializeField]
	private List<GiftPanel> giftPanels = new List<GiftPanel>();
	#endregion

	/// <summary>
	/// Per-tier offer cache filled by GetSpecialOfferForTier, including null entries for tiers that
	/// produced no offer. OnClickedBuy reads it directly.
	/// </summary>
	private Dictionary<SpecialOfferTier, DataSpecialOffer> tierDictionary = new Dictionary<SpecialOfferTier, DataSpecialOffer>();
	/// <summary>
	/// Tiers already claimed on this screen. Their panels are hidden by UpdateGiftPanelRewards.
	/// </summary>
	private List<SpecialOfferTier> completedTiers = new List<SpecialOfferTier>();

	private GameController GameController
	{
		get
		{
			return Singleton<GameController>.Instance;
		}
	}

	private ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	private PlayerData PlayerData
	{
		get
		{
			return GameController.PlayerData;
		}
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);

		// Sprites are handed to every panel before any callback can call SetNoAdsCurrencyValues,
		// which needs them.
		for (int i = 0; i < giftPanels.Count; i++)
		{
			giftPanels[i].SetSpriteValues(diamondIconSprite, goldIconSprite);
		}

		UpdateGiftPanelRewards();
		UpdatePlayerValues();
	}
	
	public override void ViewWillDisappear(bool animated)
	{
		base.ViewWillDisappear(animated);
	}

	private void OnEnable()
	{
		// Callbacks are registered only when reward ads are enabled. OnDisable unregisters them
		// unconditionally.
		if (GameController.ShouldShowRewardAds)
		{
			SpilAds.RegisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);
		}
	}

	private void OnDisable()
	{
		SpilAds.UnregisterRewardedAdCallbacks(OnRewardVideoAvailable, OnRewardVideoNotAvailable);
	}

	private void OnRewardVideoAvailable()
	{
		UpdateGiftPanelAds(true);
	}

	private void OnRewardVideoNotAvailable()
	{
		UpdateGiftPanelAds(false);
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);

		UREvents.SetCurrentScreen("Special Offer Overview");

		// Leaves straight to the main menu when as many tiers have been completed as there are
		// panels.
		if (giftPanels.Count == completedTiers.Count)
		{
			OnClickedNextButton();
		}
	}

	public override void Back()
	{
		OnClickedNextButton();
	}

	private void UpdatePlayerValues()
	{
		if (goldText != null)
		{
			goldText.text = PlayerData.Currencies.currencyData.goldAmount.ToString();
		}

		if (diamondsText != null)
		{
			diamondsText.text = PlayerData.Currencies.currencyData.diamondAmount.ToString();
		}
	}

	private void UpdateGiftPanelAds(bool adsAreAvailable)
	{
		for (int i = 0; i < giftPanels.Count; i++)
		{
			GiftPanel panel = giftPanels[i];
			if (panel == null)
			{
				continue;
			}

			// This may generate and cache the tier's offer if it has not been looked up yet. Tiers
			// with no offer leave their panel untouched.
			DataSpecialOffer specialOffer = GetSpecialOfferForTier(panel.GiftTierType);
			if (specialOffer == null)
			{
				continue;
			}
			
			if (panel.WatchAdsButton != null)
			{
				panel.WatchAdsButton.gameObject.SetActive(adsAreAvailable);
			}

			// Without an ad, the panel shows the currency price used by OnClickedBuy instead.
			if (!adsAreAvailable)
			{
				panel.SetNoAdsCurrencyValues(specialOffer.NoAdsCost);
			}
		}
	}

	private DataReward GetRewardForTier(SpecialOfferTier tier)
	{
		DataSpecialOffer giftData = GetSpecialOfferForTier(tier);

		DataReward reward = null;
		if (giftData != null)
		{
			reward = giftData.RewardData;
		}

		return reward;
	}

	private DataSpecialOffer GetSpecialOfferForTier(SpecialOfferTier tier)
	{
		DataSpecialOffer dataSpecialOffer = null;
		// A miss generates a random offer and stores it, even when it is null. Later calls return
		// the same result and never regenerate it.
		if (!tierDictionary.TryGetValue(tier, out dataSpecialOffer))
		{
			dataSpecialOffer = DataSheet.SpecialOfferModel.GenerateRandomGiftBasedOnTier(tier);
			tierDictionary.Add(tier, dataSpecialOffer);
		}
		 
		return dataSpecialOffer;
	}
	
	void UpdateGiftPanelRewards()
	{
		// This only deactivates panels and never reactivates one. A panel hidden for a missing,
		// invalid or completed reward stays hidden until something else shows it.
		for (int i = 0; i < giftPanels.Count; i++)
		{
			GiftPanel panel = giftPanels[i];
			DataReward rewardData = GetRewardForTier(panel.GiftTierType);

			if (rewardData == null)
			{
				panel.ParentObj.SetActive(false);
				continue;
			}

			// A panel is shown only for a real tier, a single-item reward and a tier not yet
			// claimed.
			bool rewardIsValid = panel.GiftTierType != SpecialOfferTier.None && rewardData.IsSingleReward() && !completedTiers.Contains(panel.GiftTierType);
			if (!rewardIsValid)
			{
				panel.ParentObj.SetActive(false);
				continue;
			}

			SpecialOfferTier tier = panel.GiftTierType;
			switch (tier)
			{
				case SpecialOfferTier.Tier1:
					SingleReward currentReward;
					if (rewardData.TryGetSingleReward(out currentReward))
					{
						panel.SetReward(currentReward);
					}
					break;

				case SpecialOfferTier.Tier2:
					// Tiers 2 and 3 load their large image asynchronously. The material is set
					// inside the callback, together with the sprite, so both change at once.
					string characterImagePath = DataSheet.Characters.GetLargeImagePath(rewardData.otherPrizes);
					Singleton<ResourceLoader>.Instance.LoadSprite(characterImagePath, (sprite) =>
					{
						var shadingType = DataSheet.Characters.GetOverrideMaterialForIdentfier(rewardData.otherPrizes);
						panel.RewardImg.material = shadingType.GetMaterial();
						panel.RewardImg.sprite = sprite;
					});
					break;

				case SpecialOfferTier.Tier3:
					string rideImagePath = DataSheet.Rides.GetLargeImagePath(rewardData.otherPrizes);
					Singleton<ResourceLoader>.Instance.LoadSprite(rideImagePath, (sprite) =>
					{
						var shadingType = DataSheet.Rides.GetOverrideMaterialForIdentfier(rewardData.otherPrizes);
						panel.RewardImg.material = shadingType.GetMaterial();
						panel.RewardImg.sprite = sprite;
					});
					break;
			}
		}
	}

	private bool TryGetGiftPanel(int index, out GiftPanel panel)
	{
		panel = null;
		// An index outside the list is logged and rejected, so callers simply return.
		if (!giftPanels.IsInRange(index))
		{
			Debug.LogErrorFormat("Panel at index {0} does not exist!", index);
			return false;
		}

		panel = giftPanels[index];

		return true;
	}

	private void GiveRewardAfterPurchase(SpecialOfferTier tier)
	{
		DataReward prizes = GetRewardForTier(tier);
		SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.SpecialOffer, prizes, "Special Offer Results");

		// Marking the tier completed before refreshing is what makes UpdateGiftPanelRewards hide
		// the claimed panel.
		completedTiers.Add(tier);
		UpdateGiftPanelRewards();
	}

	public void OnClickedWatchAd(int index)
	{
		GiftPanel panel = null;
		if (!TryGetGiftPanel(index, out panel))
		{
			return;
		}

		// The tier is captured before the ad starts, and the reward is granted only if the ad
		// callback reports success.
		SpecialOfferTier tier = panel.GiftTierType;
		FabricEvents.LogShowVideoAdEvent("Special Offer");
		UREvents.TrackShowVideoAdEvent("Special Offer");

		SpilAds.ShowRewardedAd((succes) =>
		{
			if (succes)
			{
				GiveRewardAfterPurchase(tier);
			}
		});
	}

	public void OnClickedBuy(int index)
	{
		GiftPanel panel = null;
		if (!TryGetGiftPanel(index, out panel))
		{
			return;
		}

		DataSpecialOffer giftData = null;
		SpecialOfferTier tier = panel.GiftTierType;
		// The offer is read from the cache rather than generated, so a tier never displayed cannot
		// be bought.
		if (!tierDictionary.TryGetValue(tier, out giftData))
		{
			Debug.LogErrorFormat("Unable to find gift tier {0}", tier);
			return;
		}

		bool purchaseSucceeded = false;
		int costAmount = giftData.NoAdsCost.Amount;
		CurrencyType currencyType = giftData.NoAdsCost.TypeEnum;

		// The cost is charged by adding its negative. If the currency call reports failure, the
		// matching instant-buy popup opens for the full cost. Any currency other than gold or
		// diamonds leaves purchaseSucceeded false and grants nothing.
		switch (currencyType)
		{
			case CurrencyType.Gold:
				if (!PlayerData.Currencies.AddGold(-costAmount, "Special Offer", "Special Offer Results"))
				{
					ShowInstantBuyGoldPopup(costAmount);
				}
				else
				{
					purchaseSucceeded = true;
				}
				break;

			case CurrencyType.Diamonds:
				if (!PlayerData.Currencies.AddDiamonds(-costAmount, "Special Offer", "Special Offer Results"))
				{
					ShowInstantBuyDiamondsPopup(costAmount);
				}
				else
				{
					purchaseSucceeded = true;
				}
				break;
		}

		if (purchaseSucceeded)
		{
			GiveRewardAfterPurchase(tier);
		}
	}

	private void ShowInstantBuyDiamondsPopup(int costAmount)
	{
		if (instantBuyCurrencyPopup == null)
		{
			return;
		}

		instantBuyCurrencyPopup.ShowBuyDiamondsPopup(costAmount);
	}
	
	private void ShowInstantBuyGoldPopup(int costAmount)
	{
		if (instantBuyCurrencyPopup == null)
		{
			return;
		}

		// The diamonds popup method is passed along as the gold popup's callback.
		instantBuyCurrencyPopup.ShowBuyGoldPopup(costAmount, false, ShowInstantBuyDiamondsPopup);
	}

	public void OnClickedNextButton()
	{
		this.GameController.NavigateToMainMenuFromGame();
	}
}
