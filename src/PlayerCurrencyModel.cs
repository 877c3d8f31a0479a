/*
 * Holds the player's gold and diamond balances and changes them through AddGold and AddDiamonds.
 * Each change is checked against the balance, clamped at zero, added to a running difference since
 * the last update, queued as a wallet event and reported to analytics. With saveAutomatically set,
 * it also saves player data and raises the static onUserCurrencyDataUpdated event once the save
 * callback runs; without it, only the update time is stamped. Merge rebuilds the balances from the
 * secondary totals plus the primary's recorded differences and queues the resulting change as
 * wallet events.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UR.Data.Player;
using UnityEngine;


[Serializable]
public class PlayerCurrencyModel
{
    /// <summary>
    /// Delegate declaring to the user what this event looks like. We avoid using C#'s built-ins to prevent Unity inspector issues.
    /// </summary>
    public delegate void OnUserCurrencyUpdateHandler(int playerGold, int playerDiamonds);

    /// <summary>
    /// Occurs when [on user currency data updated]. Avoid using C#'s built-in events to avoid Unity inspector issues.
    /// </summary>
    public static event OnUserCurrencyUpdateHandler onUserCurrencyDataUpdated;

    // The primary currency object
    public PlayerCurrencyData currencyData = new PlayerCurrencyData();

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private URQuestManager QuestManager { get { return GameController.QuestManager; } }

    /// <summary>
    /// A negative cost always passes, which lets earning deltas through AddGold's check: with 100
    /// gold, cost 150 gives -50 and fails, while cost -50 gives 150 and passes.
    /// </summary>
    public bool HasEnoughGoldForValue(int goldCost)
    {
        return ((int)currencyData.goldAmount - goldCost) >= 0;
    }

    public bool HasEnoughDiamondsForValue(int diamondCost)
    {
        return ((int)currencyData.diamondAmount - diamondCost) >= 0;
    }

    public bool AddGold(int delta, string reason, string location, string itemId = "", bool trackDifference = true, bool saveAutomatically = true, bool trackEarnedCurrency = true)
    {
        int previousGold = currencyData.goldAmount;

        // Block negatives
        if (!HasEnoughGoldForValue(-delta)) { return false; }

        // The check above already rules out a negative result, so the clamp keeps the value at
        // zero or more and diff below equals delta unless the clamp changes it.
        int newGoldValue = Mathf.Clamp(previousGold + delta, 0, Int32.MaxValue);

        if (trackDifference)
        {            
            // Merge adds this running difference to the secondary balance, so passing
            // trackDifference as false keeps this change out of a later merge.
            int diff =  newGoldValue - previousGold;
            currencyData.diffGoldSinceUpdate += diff;
        }

        currencyData.goldAmount = newGoldValue;
        
        // Queued with the new total and the requested delta, even when delta is zero.
        SpilWalletUtil.QueueWalletCurrencyEvent(reason, location, SpilWalletUtil.CurrencyType.Gold, newGoldValue, delta);

        if (saveAutomatically)
        {
            OnCurrencyChanged();
        }
        else
        {
            // No save and no update event; RaiseUpdateCurrencyEventManually can raise the event
            // afterwards.
            currencyData.latestUpdateTimeUTC = DateTime.UtcNow.Ticks;
        }

        // trackEarnedCurrency gates only the earn event; any negative delta still sends a spend
        // event.
        if(trackEarnedCurrency && delta > 0)
        {
            UREvents.AddGoldEvent(delta, reason, location);
        }

        if (delta < 0)
        {
            UREvents.SpendGoldEvent(delta, reason, location, itemId);
        }

        return true;
    }

    public bool AddDiamonds(int delta, string reason, string location, string itemId = "", bool trackDifference = true, bool saveAutomatically = true, bool trackEarnedCurrency = true)
    {
        int previousDiamonds = currencyData.diamondAmount;

        // Same checks and order of steps as AddGold, applied to diamonds.
        if (!HasEnoughDiamondsForValue(-delta)) { return false; }

        int newDiamonds = Mathf.Clamp(previousDiamonds + delta, 0, Int32.MaxValue);

        if (trackDifference)
        {
            int diff =  newDiamonds - previousDiamonds;
            currencyData.diffDiamondsSinceUpdate += diff;
        }

        currencyData.diamondAmount = newDiamonds;

        SpilWalletUtil.QueueWalletCurrencyEvent(reason, location, SpilWalletUtil.CurrencyType.Diamond, newDiamonds, delta);

        if (saveAutomatically)
        {
            OnCurrencyChanged();
        }
        else
        {
            currencyData.latestUpdateTimeUTC = DateTime.UtcNow.Ticks;
        }

        if (trackEarnedCurrency && delta > 0)
        {
            UREvents.AddDiamondEvent(delta, reason, location);
        }

        if (delta < 0)
        {
            UREvents.SpendDiamondEvent(delta, reason, itemId, string.Empty);
        }

        return true;
    }

    private void OnCurrencyChanged()
    {
        currencyData.latestUpdateTimeUTC = DateTime.UtcNow.Ticks;

        // Listeners are called from the save callback whatever its success flag, with the amounts
        // current at callback time.
        Singleton<GameController>.Instance.SavePlayerData(true, (bool success) =>
        {
            // After the server processing has finished AND we get back the response and save it locally call this to update anything that use listens to the event
            if (onUserCurrencyDataUpdated != null)
            {
                onUserCurrencyDataUpdated(currencyData.goldAmount, currencyData.diamondAmount);
            }
        });
    }

    public void RaiseUpdateCurrencyEventManually()
    {
        if (onUserCurrencyDataUpdated != null)
        {
            onUserCurrencyDataUpdated(currencyData.goldAmount, currencyData.diamondAmount);
        }
    }

    public PlayerCurrencyModel()
    {

    }

    public static PlayerCurrencyModel Merge(PlayerCurrencyModel primary, PlayerCurrencyModel secondary)
    {
        PlayerCurrencyModel merged = new PlayerCurrencyModel();

        string debugText = "Merging currency. \n";

        debugText += "Gold = " + secondary.currencyData.goldAmount + " + " + primary.currencyData.diffGoldSinceUpdate + "\n";
        debugText += "Diamonds = " + secondary.currencyData.diamondAmount + " + " + primary.currencyData.diffDiamondsSinceUpdate + "\n";

        UnityEngine.Debug.Log(debugText);

        // Secondary total plus the primary's change since its last update, floored at zero:
        // secondary 1000 gold with a primary difference of +200 gives 1200.
        int goldAmount = Mathf.Max(0, secondary.currencyData.goldAmount + (int)primary.currencyData.diffGoldSinceUpdate);
        int diamondAmount = Mathf.Max(0, secondary.currencyData.diamondAmount + (int)primary.currencyData.diffDiamondsSinceUpdate);

        merged.currencyData.goldAmount = goldAmount;
        merged.currencyData.diamondAmount = diamondAmount;

        // The wallet event reports the change from the primary's own balance: with the primary at
        // 900, a merged 1200 is reported as +300.
        int goldTransactionValue = goldAmount - primary.currencyData.goldAmount;
        int diamondTransactionValue = diamondAmount - primary.currencyData.diamondAmount;

        SpilWalletUtil.QueueWalletCurrencyEvent("Client-Server Merge", "Merge", SpilWalletUtil.CurrencyType.Gold, goldAmount, goldTransactionValue);
        SpilWalletUtil.QueueWalletCurrencyEvent("Client-Server Merge", "Merge", SpilWalletUtil.CurrencyType.Diamond, diamondAmount, diamondTransactionValue);

        // Listeners get the merged amounts directly, without a save.
        if (onUserCurrencyDataUpdated != null)
        {
            onUserCurrencyDataUpdated(merged.currencyData.goldAmount, merged.currencyData.diamondAmount);
        }
        
        return merged;
    }
}
