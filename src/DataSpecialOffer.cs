/*
 * Converts raw special-offer sheet rows into typed rows, then into offers holding a reward and a
 * no-ads cost. A row's chance for a gift tier is zero when its type names a character or ride the
 * player already unlocked. It is also zero, with a warning, for Tier2 or Tier3. Any other tier
 * gets the Tier1 chance.
 */
using System;
using RawDataSheet;
using UnityEngine;

public class DataSpecialOffer
{
	public DataReward RewardData;
	public URCurrency NoAdsCost;

	public DataSpecialOffer()
	{
	}

	public DataSpecialOffer(DataSpecialOfferRow datasheetRow)
	{
		RewardData = new DataReward(datasheetRow);
		NoAdsCost = datasheetRow.noAdsCost;
	}
}

[System.Serializable]
public class DataSpecialOfferRow
{
	public string type;
	public int amount;
	public int chanceTier1;
	public URCurrency noAdsCost;

	public DataSpecialOfferRow(RawDataSpecialOfferRow data)
	{
		type = data.type;
		amount = data.amount;
		chanceTier1 = data.tier1;
		// The raw cost amount and cost type are packed into one currency value.
		noAdsCost = new URCurrency { Amount = data.costAmount, Type = data.costType };
	}

	public int GetChanceForType(SpecialOfferTier giftTierType)
	{
		// If player already has this character or ride, make chance 0 because we don't want to offer gifts they already own
		if (IdentifierUtil.IsCharacterId(type))
		{
			if (GameController.PlayerData.CharacterUnlocks.GetCharacterById(type) != null)
			{
				return 0;
			}
		}
		else if (IdentifierUtil.IsRideId(type) && GameController.PlayerData.RideUnlocks.GetRideById(type) != null)
		{
			return 0;
		}

		switch (giftTierType)
		{
			case SpecialOfferTier.Tier2:
			case SpecialOfferTier.Tier3:
				Debug.LogWarning("This method shouldn't be called with Tier 2 & 3 anymore since they will always return a locked ride or character!");
				return 0;

			case SpecialOfferTier.None:
			case SpecialOfferTier.Tier1:
			default:
				return chanceTier1;
		}
	}
}
