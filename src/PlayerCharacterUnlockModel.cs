/*
 * Tracks which characters the player owns as a saved list of PlayerCharacterUnlock entries and
 * handles buying, unlocking and upgrading them. GetCharacterById is the ownership test that most
 * methods go through: it returns a character the VIP subscription covers, a saved entry, or, for a
 * character won as another prize in a bought pack, an entry it adds on the spot, so even a lookup
 * can grow the saved list. New entries come from GetCachedUnlockObject, which keeps one object per
 * identifier. Purchases charge currency through PlayerData.Currencies before unlocking or
 * upgrading and report each change to SpilWalletUtil. Merge folds a second save into the first,
 * keeping the higher upgrade level per stat.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class PlayerCharacterUnlockModel
{
    public List<PlayerCharacterUnlock> playerCharacterUnlocks = new List<PlayerCharacterUnlock>();

    /// <summary>
    /// Both properties read GameController on each access, so they use whatever sheet and player
    /// data it holds at call time.
    /// </summary>
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    /// <summary>
    /// Null when the list is null or empty; otherwise the first saved entry, which may itself be
    /// null.
    /// </summary>
    public PlayerCharacterUnlock First
    {
        get
        {
            if (playerCharacterUnlocks == null || playerCharacterUnlocks.Count == 0)
            {
                return null;
            }

            return playerCharacterUnlocks[0];
        }
    }

    public PlayerCharacterUnlockModel()
    {

    }

    /// <summary>
    /// Keeps the passed list itself; Merge builds on primary's list through this constructor.
    /// </summary>
    public PlayerCharacterUnlockModel(List<PlayerCharacterUnlock> data)
    {
        playerCharacterUnlocks = data;
    }

	/// <summary>
	/// One PlayerCharacterUnlock per identifier, created on first request and reused after that;
	/// the saved list holds such an object only once UnlockCharacterInternal adds it.
	/// </summary>
	private Dictionary<string, PlayerCharacterUnlock> cachedUnlocks = new Dictionary<string, PlayerCharacterUnlock>();

    public PlayerCharacterUnlock GetCharacterById(string identifier)
    {
        // The VIP check runs first, so a character covered by the subscription counts as owned
        // even with no saved entry.
        if (PlayerData.CurrentVIPSubscriptionUnlocks(identifier))
        {
            // A VIP character the player already owns is its saved entry, with its upgrades. Others
            // come from the cache and are not added to playerCharacterUnlocks, so they are not in
            // the saved list.
            return playerCharacterUnlocks.Find(u => u != null && u.identifier.Equals(identifier)) ?? GetCachedUnlockObject(identifier);
        }

        // Linear scan of the saved entries by string equality, skipping null entries.
        for (int i = 0; i < playerCharacterUnlocks.Count; i++)
        {
            PlayerCharacterUnlock unlockData = playerCharacterUnlocks[i];
            if (unlockData == null)
            {
                continue;
            }

            if (unlockData.identifier.Equals(identifier))
            {
                return unlockData;
            }
        }

        // A character won as another prize in a bought pack is added to the saved list the first
        // time it is looked up, then found by the rescan below, so HasUnlocked and the purchase
        // methods can add entries.
        if (PlayerData.Packs.DidBuyOtherPrizeInPack(identifier))
        {
            // When the data sheet lacks the character, the added entry is null, the rescan skips
            // it and the method returns null.
            UnlockCharacterInternal(identifier);

            // Check again if the piece of data exists in the list
            for (int i = 0; i < playerCharacterUnlocks.Count; i++)
            {
                PlayerCharacterUnlock unlockData = playerCharacterUnlocks[i];
                if (unlockData == null)
                {
                    continue;
                }

                if (unlockData.identifier.Equals(identifier))
                {
                    return unlockData;
                }
            }
        }

        // Null means the character is not owned by any of the routes above.
        return null;
    }

    public bool HasUnlocked(string identifier)
    {
        return GetCharacterById(identifier) != null;
    }

    public bool PurchaseCharacterCustomAmount(string identifier, int cost, bool buyWithGold, string reason, string location)
    {
        // An owned character returns true with no charge; only unowned ones reach the payment
        // path.
        if (GetCharacterById(identifier) == null)
        {
            var data = DataSheet.Characters.GetCharacterByIdentifier(identifier);
            
            // An identifier missing from the data sheet fails before any currency is touched.
            if(data == null) { return false; }

            bool purchaseSucceeded = false;

            if (buyWithGold)
            {
                // With a negative delta, AddGold returns false and leaves the balance unchanged
                // when the player has too little, for example a cost of 300 with 200 gold.
                purchaseSucceeded = PlayerData.Currencies.AddGold(-cost, reason, location, data.name);
            }
            else
            {
                purchaseSucceeded = PlayerData.Currencies.AddDiamonds(-cost, reason, location, data.name);
            }

            if (purchaseSucceeded)
            {
                // The unlock happens only after the charge succeeds; on success the queued wallet
                // events for this reason are sent, otherwise that queue is reset.
                bool unlockSucceeded = UnlockCharacter(identifier, reason, location);
                if (unlockSucceeded)
                {
                    SpilWalletUtil.SendWalletEvent(reason);
                }
                else
                {
                    SpilWalletUtil.ResetWalletQueue(reason);
                }

                return unlockSucceeded;
            }

            return false;
        }

        return true;
    }

    public bool PurchaseCharacter(string identifier, bool buyWithGold, string reason, string location)
    {
        DataCharacter characterData = DataSheet.Characters.GetCharacterByIdentifier(identifier);
        // Uses goldCost or diamondCost from the sheet, truncated to int; an unknown identifier
        // returns true without charging or unlocking.
        if (characterData != null && buyWithGold) { return PurchaseCharacterCustomAmount(identifier, (int)characterData.goldCost, buyWithGold, reason, location); }
        else if (characterData != null) { return PurchaseCharacterCustomAmount(identifier, (int)characterData.diamondCost, buyWithGold, reason, location); }
        return true;
    }

    public bool UnlockCharacter(string identifier, string reason, string location)
    {
        PlayerCharacterUnlock character = GetCharacterById(identifier);
        
        // Any character GetCharacterById already returns, VIP-covered ones included, makes this
        // return false with no changes.
        if (character == null)
        {
            character = UnlockCharacterInternal(identifier);
        }
        else
        {
            // Character is already unlocked, or at least you have one already
            return false;
        }

        DataCharacter data = DataSheet.Characters.GetCharacterByIdentifier(identifier);
        // A character with a fixed ride also unlocks that ride, using the same reason and
        // location.
        if (data != null && !string.IsNullOrEmpty(data.fixedRide))
        {
            PlayerData.RideUnlocks.UnlockRide(data.fixedRide, reason, location);
        }

        // Queue tracking for user now owning the character 
        SpilWalletUtil.QueueWalletInventoryEvent(reason, location, identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);

        return true;
    }

    public void UnlockAllCharacters(string reason, string location)
    {
        // UnlockCharacter returns false for characters already owned and that result is ignored,
        // so only the missing ones are added.
        List<DataCharacter> allChars = DataSheet.Characters.AvailableCharacters;
        for (int i = 0; i < allChars.Count; i++)
        {
            DataCharacter curChar = allChars[i];
            UnlockCharacter(curChar.identifier, reason, location);
        }
    }

    /// <summary>
    /// Adds the cached object itself, so the saved entry and the cache refer to the same instance
    /// and its later upgrades are seen through both.
    /// </summary>
    private PlayerCharacterUnlock UnlockCharacterInternal(string identifier)
    {
        PlayerCharacterUnlock result = GetCachedUnlockObject(identifier);
        playerCharacterUnlocks.Add(result);

        return result;
    }

    private PlayerCharacterUnlock GetCachedUnlockObject(string identifier)
    {
		PlayerCharacterUnlock result = null;
		// Unknown identifiers are not cached, so each request for them checks the data sheet again
		// and returns null.
		if(!cachedUnlocks.TryGetValue(identifier, out result))
		{
			DataCharacter data = DataSheet.Characters.GetCharacterByIdentifier(identifier);

			if (data == null) { return null; }

			result = new PlayerCharacterUnlock
			{
				identifier = identifier,
			};
			cachedUnlocks.Add(identifier, result);
		}

		return result;
    }

    public BalanceUpgradeRecord GetBalanceRecord(string characterId)
    {
        var character = GetCharacterById(characterId);

        // An owned character reports its current record; any other falls back to the sheet record
        // named by that character's startingBalance, and the two methods below follow the same
        // pattern for boost and special.
        if (character != null) { return character.GetBalance(); }

        return DataSheetManager.BalanceUpgradeModel.GetDataSheetRecord(DataSheet.Characters.GetCharacterByIdentifier(characterId).startingBalance);
    }

    public BoostUpgradeRecord GetBoostRecord(string characterId)
    {
        var character = GetCharacterById(characterId);

        if (character != null) { return character.GetBoost(); }

        return DataSheetManager.BoostUpgradeModel.GetDataSheetRecord(DataSheet.Characters.GetCharacterByIdentifier(characterId).startingBoost);
    }

    public SpecialUpgradeRecord GetSpecialRecord(string characterId)
    {
        var character = GetCharacterById(characterId);

        if (character != null) { return character.GetSpecial(); }

        return DataSheetManager.SpecialUpgradeModel.GetDataSheetRecord(DataSheet.Characters.GetCharacterByIdentifier(characterId).startingSpecial);
    }

    /// <summary>
    /// Expects GetCharacterById to return an owned character; the cost comes from its current
    /// upgrade state, and the stat is upgraded only when the gold charge succeeds.
    /// </summary>
    public bool PurchaseStatWithGold(string identifier, CharacterStatType statType, string reason, string location)
    {
        var character = GetCharacterById(identifier);
        int cost = character.GetUpgradeCostGold(statType);
        bool purchaseSucceeded  = PlayerData.Currencies.AddGold(-cost, reason, location);
        
        if (purchaseSucceeded)
        {
            character.UpgradeStat(statType);
            // The inventory event is queued and then sent right away together with the currency
            // event queued by AddGold.
            SpilWalletUtil.QueueWalletInventoryEvent(reason, location, identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
            SpilWalletUtil.SendWalletEvent(reason);
        }

        return purchaseSucceeded;
    }

    /// <summary>
    /// Same flow as the gold version, charged in diamonds.
    /// </summary>
    public bool PurchaseStatWithDiamonds(string identifier, CharacterStatType statType, string reason, string location)
    {
        PlayerCharacterUnlock character = GetCharacterById(identifier);
        int cost = character.GetUpgradeCostDiamonds(statType);
        bool purchaseSucceeded = PlayerData.Currencies.AddDiamonds(-cost, reason, location);

        if (purchaseSucceeded)
        {
            character.UpgradeStat(statType);
            SpilWalletUtil.QueueWalletInventoryEvent(reason, location, identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
            SpilWalletUtil.SendWalletEvent(reason);
        }

        return purchaseSucceeded;
    }

    /// <summary>
    /// No currency is charged, and the inventory event is only queued, not sent.
    /// </summary>
    public void UpgradeStatWithRewardAd(string identifier, CharacterStatType statType, string reason, string location)
    {
        PlayerCharacterUnlock character = GetCharacterById(identifier);
        character.UpgradeStat(statType);
        SpilWalletUtil.QueueWalletInventoryEvent(reason, location, identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
    }

    public static PlayerCharacterUnlockModel Merge(PlayerCharacterUnlockModel primary, PlayerCharacterUnlockModel secondary)
    {
        // Built on primary's own list object, so entries appended and stats raised here also apply
        // to primary.
        PlayerCharacterUnlockModel mergedModel = new PlayerCharacterUnlockModel(primary.playerCharacterUnlocks);

        for (int i = 0; i < secondary.playerCharacterUnlocks.Count; i++)
        {
            PlayerCharacterUnlock secondaryUnlock = secondary.playerCharacterUnlocks[i];
            // Null entries, as the lookup above skips them, are passed over.
            if (secondaryUnlock == null)
            {
                continue;
            }

            int match = 0;
            for (; match < mergedModel.playerCharacterUnlocks.Count; match++)
            {
                if (mergedModel.playerCharacterUnlocks[match] != null && mergedModel.playerCharacterUnlocks[match].identifier == secondaryUnlock.identifier)
                {
                    break;
                }
            }

            if (match < mergedModel.playerCharacterUnlocks.Count)
            {
                // It already exists in primary merge the data
                BalanceUpgradeRecord primaryBalanceRecord = mergedModel.playerCharacterUnlocks[match].GetBalance();
                BoostUpgradeRecord primaryBoostRecord = mergedModel.playerCharacterUnlocks[match].GetBoost();
                SpecialUpgradeRecord primarySpecialRecord = mergedModel.playerCharacterUnlocks[match].GetSpecial();

                BalanceUpgradeRecord secondaryBalanceRecord = secondaryUnlock.GetBalance();
                BoostUpgradeRecord secondaryBoostRecord = secondaryUnlock.GetBoost();
                SpecialUpgradeRecord secondarySpecialRecord = secondaryUnlock.GetSpecial();

                // Each stat keeps the record with the higher upgradeLevel, and ties take the
                // secondary record: balance at level 3 in primary and 5 in secondary sets the
                // level-5 record.
                BalanceUpgradeRecord newBalanceRecord = primaryBalanceRecord.upgradeLevel > secondaryBalanceRecord.upgradeLevel ? primaryBalanceRecord : secondaryBalanceRecord;
                BoostUpgradeRecord newBoostRecord = primaryBoostRecord.upgradeLevel > secondaryBoostRecord.upgradeLevel ? primaryBoostRecord : secondaryBoostRecord;
                SpecialUpgradeRecord newSpecialRecord = primarySpecialRecord.upgradeLevel > secondarySpecialRecord.upgradeLevel ? primarySpecialRecord : secondarySpecialRecord;

                // Records are stored back by identifier on the primary entry, and the secondary
                // entry is left unchanged.
                mergedModel.playerCharacterUnlocks[match].SetBalance(newBalanceRecord.identifier);
                mergedModel.playerCharacterUnlocks[match].SetBoost(newBoostRecord.identifier);
                mergedModel.playerCharacterUnlocks[match].SetSpecial(newSpecialRecord.identifier);
            }
            else
            {
                // A character that only the secondary owns is appended as the same object and
                // reported to the wallet as new inventory.
                mergedModel.playerCharacterUnlocks.Add(secondary.playerCharacterUnlocks[i]);
                string characterId = secondary.playerCharacterUnlocks[i].identifier;
                SpilWalletUtil.QueueWalletInventoryEvent("Client-Server Merge", "Merge", characterId, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
            }
        }

        return mergedModel;
    }
}
