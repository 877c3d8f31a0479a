using System.Collections.Generic;

/// <summary>
/// The rides table of the parsed data sheet (ParsedDataSheet.Rides).
/// </summary>
[System.Serializable]
public class DataRideModel : DataSelectableModel<DataRide>
{
	public DataRideModel(List<DataRide> data) : base(data) { }

	public List<DataRide> AvailableRides { get { return data; } }

	public DataRide GetRideByIdentifier(string identifier)
	{
		return Get(identifier);
	}

	public bool TryGetRide(string identifier, out DataRide ride)
	{
		ride = Get(identifier);
		return ride != null;
	}

	public bool HasRide(string identifier)
	{
		return Get(identifier) != null;
	}

	public string GetLocalizedNameForRide(string identifier)
	{
		return GetLocalizedName(identifier);
	}

	/// <summary>
	/// The pack the ride is sold in, or -1.
	/// </summary>
	public int GetRidePackId(string identifier)
	{
		DataRide ride = Get(identifier);
		return ride != null ? ride.cellPackIndex : -1;
	}

	public string GetNextLockedRideIdentifierForChestReward()
	{
		return GetNextLocked(PlayerData.RideUnlocks.HasUnlocked);
	}

	/// <summary>
	/// True when the ride's current acceleration, speed and strength levels (owned or starting) add up
	/// to at least the level's recommended ride stats.
	/// </summary>
	public bool CheckRecommendedStats(string identifier, int levelIndex)
	{
		if (Get(identifier) == null) { return false; }
		var unlocks = PlayerData.RideUnlocks;
		int total = unlocks.GetAccelerationRecord(identifier).upgradeLevel + unlocks.GetSpeedRecord(identifier).upgradeLevel + unlocks.GetStrengthRecord(identifier).upgradeLevel;
		return total >= GameController.DataSheet.Levels.GetRecommendedRideStats(levelIndex);
	}
}
