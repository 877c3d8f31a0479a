/*
 * Builds special offers from sheet rows in one of three ways, chosen by tier. Tier1 draws one row
 * by weighted chance from a per-tier list, which InitGiftData fills from rows with a nonzero
 * chanceTier1. Tier2 and Tier3 instead ask the shared data sheet for the next locked character or
 * ride and price it in diamonds after a discount read from settings. GenerateRandomGiftBasedOnTier
 * is the entry point, and the tier list is filled once, lazily, as soon as rows exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Security;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class DataSpecialOfferModel
{
    public List<DataSpecialOfferRow> data = new List<DataSpecialOfferRow>();

    /// <summary>
    /// Only Tier1 has a list here, so GetRandomGiftRow must only be reached with Tier1; the switch
    /// in GenerateRandomGiftBasedOnTier keeps that rule.
    /// </summary>
    private Dictionary<SpecialOfferTier, List<DataSpecialOfferRow>> giftRewards = new Dictionary<SpecialOfferTier, List<DataSpecialOfferRow>>()
    {
        { SpecialOfferTier.Tier1, new List<DataSpecialOfferRow>() }
    };

    /// <summary>
    /// Set only after a non-empty list has been sorted, so a null or empty list leaves it false and
    /// a later call retries; once it is true, repeat calls add no duplicate rows.
    /// </summary>
    private bool didInitGiftData;

    public DataSpecialOfferModel()
    {
        InitGiftData();
    }

    public DataSpecialOfferModel(List<DataSpecialOfferRow> data)
    {
        this.data = data;
        InitGiftData();
    }

    private ParsedDataSheet DataSheet => GameController.DataSheet;

    private void InitGiftData()
    {
        if (didInitGiftData)
        {
            return;
        }

        // If there is no data, we can't sort it
        if (data == null || data.Count == 0)
        {
            return;
        }

        didInitGiftData = true;

        for (int i = 0; i < data.Count; i++)
        {
            var giftData = data[i];

            if (giftData == null)
            {
                continue;
            }

            // A row with zero Tier1 chance is left out entirely, so it can never be drawn and adds
            // nothing to the weight total.
            if (giftData.chanceTier1 != 0)
            {
                giftRewards[SpecialOfferTier.Tier1].Add(giftData);
            }
        }
    }

    /// <summary>
    /// Returns a randomly generated special offer, based first on the chance of the given tier
    /// </summary>
    public DataSpecialOffer GenerateRandomGiftBasedOnTier(SpecialOfferTier giftTierType)
    {
        if (!didInitGiftData)
        {
            InitGiftData();
        }

        // With no rows the caller gets an empty offer rather than null, unlike the other paths
        // that find nothing.
        if (data == null || data.Count == 0)
        {
            return new DataSpecialOffer();
        }

        DataSpecialOfferRow specialGiftData = null;

        switch (giftTierType)
        {
            case SpecialOfferTier.Tier1:
                specialGiftData = GetRandomGiftRow(giftTierType);
                break;
            case SpecialOfferTier.Tier2:
            case SpecialOfferTier.Tier3:
                return GetRandomCharacterOrRide(giftTierType);
        }

        // Null, like the tiers above, when no gift row can be drawn: every row owned or without
        // chance, or tier None.
        return specialGiftData == null ? null : new DataSpecialOffer(specialGiftData);
    }   

    private DataSpecialOffer GetRandomCharacterOrRide(SpecialOfferTier tierType)
    {
        DataSpecialOffer specialOffer = new DataSpecialOffer();

        string identifier = string.Empty;

        int diamondCost = 0;

        float discountPercent = 1f;

        //Get the next character or ride that can be unlocked that we can get as a reward
        switch (tierType)
        {
            case SpecialOfferTier.Tier2:
                identifier = DataSheet.Characters.GetNextLockedCharacterIdentifierForChest();
                if (!string.IsNullOrEmpty(identifier))
                {
                    diamondCost = DataSheet.Characters.GetDiamondCost(identifier);
                    // The int setting is a percentage of the full cost, so 60 becomes 0.6 and a
                    // 250 diamond cost is later priced at 150.
                    discountPercent = (DataSheet.Settings.GetInt("character_offer_diamonds_percentage") / 100f);
                }
                break;
            case SpecialOfferTier.Tier3:
                identifier = DataSheet.Rides.GetNextLockedRideIdentifierForChestReward();
                if (!string.IsNullOrEmpty(identifier))
                {
                    diamondCost = DataSheet.Rides.GetDiamondCost(identifier);
                    discountPercent = (DataSheet.Settings.GetInt("ride_offer_diamonds_percentage") / 100f);
                }
                break;
        }

        // With no locked character or ride left there is no offer, and the default cost and
        // discount above go unused.
        if (string.IsNullOrEmpty(identifier))
        {
            return null;
        }

        DataReward otherRewardData = new DataReward
        {
            otherPrizes = identifier
        };

        // Rounded to whole diamonds, so 199 at 40 percent is 79.6, which becomes 80.
        int discountedPrice = Mathf.RoundToInt(diamondCost * discountPercent);

        specialOffer.RewardData = otherRewardData;

        specialOffer.NoAdsCost = new URCurrency("diamond", discountedPrice);

        return specialOffer;
    }

    private DataSpecialOfferRow GetRandomGiftRow(SpecialOfferTier giftTierType)
    {
        if (!didInitGiftData)
        {
            InitGiftData();
        }

        List<DataSpecialOfferRow> possibleGiftData = giftRewards[giftTierType];

        if (possibleGiftData == null || possibleGiftData.Count == 0)
        {
            Debug.LogError("Gift not found!");

            return null;
        }

        // Weighted draw: chances 10 and 30 sum to 40, the int Range excludes its upper bound and
        // gives 0 to 39, and the running sum then picks the first row for 0 to 9 and the second
        // for 10 to 39.
        int totalChance = 0;
        for (int i = 0; i < possibleGiftData.Count; i++)
        {
            totalChance += possibleGiftData[i].GetChanceForType(giftTierType);
        }

        int randomValue = UnityEngine.Random.Range(0, totalChance);

        totalChance = 0;
        for (int i = 0; i < possibleGiftData.Count; i++)
        {
            DataSpecialOfferRow giftData = possibleGiftData[i];

            totalChance += giftData.GetChanceForType(giftTierType);
            if (totalChance > randomValue)
            {
                return giftData;
            }
        }

        // Reached only if the running sum never passes the drawn value, as when all chances sum to
        // zero.
        return null;
    }
}
