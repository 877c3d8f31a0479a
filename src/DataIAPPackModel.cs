using System.Collections.Generic;

/// <summary>
/// The packs table of the parsed data sheet (ParsedDataSheet.IAPPacks). Pack ids are the ids the
/// selection cells (cellPackIndex) and the player's bought packs use; -1 means no pack.
/// </summary>
[System.Serializable]
public class DataIAPPackModel
{
	public List<DataIAPPack> data = new List<DataIAPPack>();

	public DataIAPPackModel(List<DataIAPPack> data)
	{
		this.data = data ?? new List<DataIAPPack>();
	}

	/// <summary>
	/// The prize string that grants a pack: the pack prefix and its id, e.g. "PACK_5".
	/// </summary>
	public static string GetPackRewardString(int packId)
	{
		return RewardIdentifiers.REWARD_PACK_PREFIX + packId;
	}

	public DataIAPPack GetById(int id)
	{
		return data.Find(p => p != null && p.id == id);
	}

	public bool TryGetPack(int id, out DataIAPPack pack)
	{
		pack = GetById(id);
		return pack != null;
	}

	public int GetIdByIdentifier(string identifier)
	{
		DataIAPPack pack = data.Find(p => p != null && p.identifier == identifier);
		return pack != null ? pack.id : -1;
	}

	public int GetPackIdByLimitedOfferKey(string limitedOfferKey)
	{
		DataIAPPack pack = data.Find(p => p != null && p.limitedOfferKey == limitedOfferKey);
		return pack != null ? pack.id : -1;
	}

	public ShadingType GetMaterialOverride(int id)
	{
		DataIAPPack pack = GetById(id);
		return pack != null ? pack.shadingType : ShadingType.Default;
	}

	/// <summary>
	/// Ids of the active packs whose type is one of the given types, in sheet order.
	/// </summary>
	public List<int> GetActivePacksIdsForTypes(List<PackType> types)
	{
		var ids = new List<int>();
		foreach (DataIAPPack pack in data)
		{
			if (pack != null && pack.active && types.Contains(pack.type)) { ids.Add(pack.id); }
		}
		return ids;
	}

	/// <summary>
	/// How many items (other prizes) the pack's reward holds.
	/// </summary>
	public int GetPackContentCount(int id)
	{
		DataIAPPack pack = GetById(id);
		DataRewards rewards = pack != null ? GameController.DataSheet.Rewards.GetById(pack.packRewardKey) : null;
		if (rewards == null || rewards.rewardData == null || !rewards.rewardData.HasOtherPrize()) { return 0; }
		int count = 0;
		foreach (string prize in rewards.rewardData.otherPrizes.DatasheetSplit())
		{
			if (prize.Length > 0) { count++; }
		}
		return count;
	}
}
