// The rides the player owns and their stat upgrades (PlayerData.RideUnlocks); the ride side of
// PlayerCharacterUnlockModel, with the same rules for VIP, packs, purchases and merging.
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerRideUnlockModel
{
    public List<PlayerRideUnlock> playerRideUnlocks = new List<PlayerRideUnlock>();

    private Dictionary<string, PlayerRideUnlock> cachedUnlocks = new Dictionary<string, PlayerRideUnlock>();

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    public PlayerRideUnlock GetRideById(string identifier)
    {
        if (PlayerData.CurrentVIPSubscriptionUnlocks(identifier)) { return Find(identifier) ?? GetCachedUnlockObject(identifier); }

        PlayerRideUnlock owned = Find(identifier);
        if (owned == null && PlayerData.Packs.DidBuyOtherPrizeInPack(identifier))
        {
            UnlockRideInternal(identifier);
            owned = Find(identifier);
        }
        return owned;
    }

    private PlayerRideUnlock Find(string identifier)
    {
        return playerRideUnlocks.Find(u => u != null && (string)u.identifier == identifier);
    }

    public bool HasUnlocked(string identifier)
    {
        return GetRideById(identifier) != null;
    }

    public bool PurchaseRide(string identifier, bool buyWithGold, string reason, string location)
    {
        if (GetRideById(identifier) != null) { return true; }

        DataRide data = DataSheet.Rides.GetRideByIdentifier(identifier);
        if (data == null) { return false; }

        bool paid = buyWithGold
            ? PlayerData.Currencies.AddGold(-(int)data.goldCost, reason, location, data.name)
            : PlayerData.Currencies.AddDiamonds(-(int)data.diamondCost, reason, location, data.name);
        if (!paid) { return false; }

        bool unlocked = UnlockRide(identifier, reason, location);
        if (unlocked) { SpilWalletUtil.SendWalletEvent(reason); }
        else { SpilWalletUtil.ResetWalletQueue(reason); }
        return unlocked;
    }

    // False when the ride is already owned. A ride fixed to a character brings that character along.
    public bool UnlockRide(string identifier, string reason, string location)
    {
        if (GetRideById(identifier) != null) { return false; }
        UnlockRideInternal(identifier);

        DataRide data = DataSheet.Rides.GetRideByIdentifier(identifier);
        if (data != null && !string.IsNullOrEmpty(data.fixedCharacter))
        {
            PlayerData.CharacterUnlocks.UnlockCharacter(data.fixedCharacter, reason, location);
        }

        SpilWalletUtil.QueueWalletInventoryEvent(reason, location, identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
        return true;
    }

    private void UnlockRideInternal(string identifier)
    {
        PlayerRideUnlock unlock = GetCachedUnlockObject(identifier);
        if (unlock != null) { playerRideUnlocks.Add(unlock); }
    }

    private PlayerRideUnlock GetCachedUnlockObject(string identifier)
    {
        PlayerRideUnlock result;
        if (!cachedUnlocks.TryGetValue(identifier, out result))
        {
            if (DataSheet.Rides.GetRideByIdentifier(identifier) == null) { return null; }
            result = new PlayerRideUnlock { identifier = identifier };
            cachedUnlocks.Add(identifier, result);
        }
        return result;
    }

    // Owned rides report their current record; others the data sheet's starting one.
    public AccelerationUpgradeRecord GetAccelerationRecord(string rideId)
    {
        PlayerRideUnlock ride = GetRideById(rideId);
        return ride != null ? ride.GetAcceleration() : DataSheetManager.AccelerationUpgradeModel.GetDataSheetRecord(DataSheet.Rides.GetRideByIdentifier(rideId).startingAcceleration);
    }

    public SpeedUpgradeRecord GetSpeedRecord(string rideId)
    {
        PlayerRideUnlock ride = GetRideById(rideId);
        return ride != null ? ride.GetSpeed() : DataSheetManager.SpeedUpgradeModel.GetDataSheetRecord(DataSheet.Rides.GetRideByIdentifier(rideId).startingSpeed);
    }

    public StrengthUpgradeRecord GetStrengthRecord(string rideId)
    {
        PlayerRideUnlock ride = GetRideById(rideId);
        return ride != null ? ride.GetStrength() : DataSheetManager.StrengthUpgradeModel.GetDataSheetRecord(DataSheet.Rides.GetRideByIdentifier(rideId).startingStrength);
    }

    // Rides in both copies keep the higher upgrade level per stat; rides only in secondary are added.
    public static PlayerRideUnlockModel Merge(PlayerRideUnlockModel primary, PlayerRideUnlockModel secondary)
    {
        PlayerRideUnlockModel merged = new PlayerRideUnlockModel { playerRideUnlocks = primary.playerRideUnlocks };
        foreach (PlayerRideUnlock other in secondary.playerRideUnlocks)
        {
            PlayerRideUnlock mine = merged.Find(other.identifier);
            if (mine == null)
            {
                merged.playerRideUnlocks.Add(other);
                SpilWalletUtil.QueueWalletInventoryEvent("Client-Server Merge", "Merge", other.identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
                continue;
            }
            if (other.GetAcceleration().upgradeLevel > mine.GetAcceleration().upgradeLevel) { mine.SetAcceleration(other.GetAcceleration().identifier); }
            if (other.GetSpeed().upgradeLevel > mine.GetSpeed().upgradeLevel) { mine.SetSpeed(other.GetSpeed().identifier); }
            if (other.GetStrength().upgradeLevel > mine.GetStrength().upgradeLevel) { mine.SetStrength(other.GetStrength().identifier); }
        }
        return merged;
    }
}
