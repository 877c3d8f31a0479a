// The IAP packs the player has bought (PlayerData.Packs). Only a completed store purchase adds one.
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerPackModel
{
    private static readonly List<PackType> allPackTypes = new List<PackType> { PackType.Character, PackType.Ride, PackType.CharacterRide, PackType.Other };

    public List<PlayerPackData> data = new List<PlayerPackData>();

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public bool DidBuyPack(int packId)
    {
        return data.Exists(p => (int)p.identifier == packId);
    }

    // True when a bought pack holds the ride or character as one of its prizes.
    public bool DidBuyOtherPrizeInPack(string identifier)
    {
        foreach (PlayerPackData bought in data)
        {
            DataIAPPack pack = DataSheet.IAPPacks.GetById(bought.identifier);
            if (pack != null && DataSheet.Rewards.RewardIsInRewardKey(pack.packRewardKey, identifier)) { return true; }
        }
        return false;
    }

    // Id of the data sheet's starter pack, -1 when it has none.
    public int StarterPackIndex()
    {
        foreach (int packId in DataSheet.IAPPacks.GetActivePacksIdsForTypes(allPackTypes))
        {
            if (DataSheet.IAPPacks.GetById(packId).IsStarterPack()) { return packId; }
        }
        return -1;
    }

    public static PlayerPackModel Merge(PlayerPackModel primary, PlayerPackModel secondary)
    {
        PlayerPackModel merged = new PlayerPackModel { data = new List<PlayerPackData>(primary.data) };
        foreach (PlayerPackData pack in secondary.data)
        {
            if (!merged.DidBuyPack(pack.identifier)) { merged.data.Add(pack); }
        }
        return merged;
    }
}
