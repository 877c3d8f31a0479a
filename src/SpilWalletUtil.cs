// The game's wallet analytics over the Spil SDK: currency and inventory changes are queued under the reason
// that caused them and sent as one wallet event when that action completes (or dropped when it fails).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SpilSdk = SpilGames.Unity.Spil;

public static class SpilWalletUtil
{
    public const string Reason_ItemBought = "Item Bought";

    public enum CurrencyType { Gold, Diamond }
    public enum TrackingItemType { Permanent }

    static readonly Dictionary<string, List<Dictionary<string, object>>> queues = new Dictionary<string, List<Dictionary<string, object>>>();
    static bool queuesChanged;

    public static void QueueWalletCurrencyEvent(string reason, string location, CurrencyType currency, int newBalance, int delta)
    {
        Queue(reason, new Dictionary<string, object> { { "location", location }, { "currency", currency }, { "balance", newBalance }, { "delta", delta } });
    }

    public static void QueueWalletInventoryEvent(string reason, string location, string itemId, int amount, int delta, TrackingItemType type)
    {
        Queue(reason, new Dictionary<string, object> { { "location", location }, { "item", itemId }, { "amount", amount }, { "delta", delta }, { "type", type } });
    }

    public static void SendWalletEvent(string reason)
    {
        if (!queues.TryGetValue(reason, out var changes)) { return; }
        ResetWalletQueue(reason);
        SpilSdk.Instance.TrackEvent("walletInventoryEvent", new Dictionary<string, object> { { "reason", reason }, { "changes", Describe(changes) } });
    }

    public static void ResetWalletQueue(string reason)
    {
        queuesChanged |= queues.Remove(reason);
    }

    // Called every frame; writes the waiting queues to the log when they changed and debug messages are on.
    public static void LogQueues()
    {
        if (!queuesChanged || !GameController.debugMessagesActive) { return; }
        queuesChanged = false;
        foreach (var queue in queues) { Debug.Log("Wallet queue '" + queue.Key + "': " + Describe(queue.Value)); }
    }

    static void Queue(string reason, Dictionary<string, object> change)
    {
        if (!queues.TryGetValue(reason, out var changes)) { queues[reason] = changes = new List<Dictionary<string, object>>(); }
        changes.Add(change);
        queuesChanged = true;
    }

    static string Describe(List<Dictionary<string, object>> changes)
    {
        return string.Join("; ", changes.Select(c => string.Join(" ", c.Select(p => p.Key + "=" + p.Value))));
    }
}
