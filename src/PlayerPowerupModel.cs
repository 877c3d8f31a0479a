// The player's powerup stock and selected powerup (PlayerData.Powerups). Changes since the last server sync are
// kept per powerup so Merge can add them to the server's count, as PlayerCurrencyModel does for gold.
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerPowerupModel
{
    public List<PlayerPowerupData> data = new List<PlayerPowerupData>();
    public string selectedPowerup = string.Empty;

    // Every powerup has an entry; a missing one is added with a count of 0.
    public PlayerPowerupData GetById(string powerupType)
    {
        PlayerPowerupData entry = data.Find(p => (string)p.powerupType == powerupType);
        if (entry == null)
        {
            entry = new PlayerPowerupData(powerupType, 0);
            data.Add(entry);
        }
        return entry;
    }

    public int GetPowerupCount(string powerupType)
    {
        return GetById(powerupType).powerupAmount;
    }

    public int GetPowerupCount(PowerupType powerupType)
    {
        return GetPowerupCount(powerupType.GetIdentifier());
    }

    public string GetSelectedPowerupIdentifier()
    {
        return selectedPowerup;
    }

    public int GetSelectedPowerupCount()
    {
        return string.IsNullOrEmpty(selectedPowerup) ? 0 : GetPowerupCount(selectedPowerup);
    }

    public void SelectPowerup(string powerupType)
    {
        selectedPowerup = powerupType;
    }

    // A negative amount uses powerups; it is refused when the stock would drop below zero.
    public bool AddPowerupCount(string powerupType, int amount, string reason, string location = "", bool trackDifference = true, bool saveAutomatically = true)
    {
        PlayerPowerupData entry = GetById(powerupType);
        if (!entry.HasEnoughPowerupForValue(-amount)) { return false; }

        entry.powerupAmount = entry.powerupAmount + amount;
        if (trackDifference) { entry.diffpowerupSinceUpdate = entry.diffpowerupSinceUpdate + amount; }
        entry.latestUpdateTimeUTC = DateTime.UtcNow.Ticks;

        if (saveAutomatically) { Singleton<GameController>.Instance.SavePlayerData(true); }
        return true;
    }

    // Secondary (the server copy) is the base; primary's changes since the last sync are added to it.
    public static PlayerPowerupModel Merge(PlayerPowerupModel primary, PlayerPowerupModel secondary)
    {
        PlayerPowerupModel merged = new PlayerPowerupModel { selectedPowerup = primary.selectedPowerup };
        foreach (PlayerPowerupData entry in secondary.data)
        {
            merged.GetById(entry.powerupType).powerupAmount = entry.powerupAmount;
        }
        foreach (PlayerPowerupData entry in primary.data)
        {
            PlayerPowerupData target = merged.GetById(entry.powerupType);
            target.powerupAmount = Math.Max(0, target.powerupAmount + entry.diffpowerupSinceUpdate);
        }
        return merged;
    }
}
