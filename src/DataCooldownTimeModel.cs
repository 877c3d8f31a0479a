using System;
using System.Collections.Generic;

/// <summary>
/// The cooldowns table of the parsed data sheet (ParsedDataSheet.CooldownTimes). It holds the
/// durations; the start times are the player's (PlayerData.CooldownTimes).
/// </summary>
[Serializable]
public class DataCooldownTimeModel
{
	public List<DataCooldownTime> data = new List<DataCooldownTime>();

	public DataCooldownTimeModel(List<DataCooldownTime> data)
	{
		this.data = data ?? new List<DataCooldownTime>();
	}

	private PlayerData PlayerData { get { return GameController.PlayerData; } }

	/// <summary>
	/// The duration of a cooldown; zero for an unknown identifier, so it never runs.
	/// </summary>
	public TimeSpan GetTimeById(string identifier)
	{
		DataCooldownTime row = data.Find(c => c != null && c.identifier == identifier);
		return row != null ? TimeSpan.FromSeconds(row.seconds) : TimeSpan.Zero;
	}

	/// <summary>
	/// Lets the player be asked to rate the app again.
	/// </summary>
	public void ResetRateAppState()
	{
		PlayerData.HasSeenUserRateAppToday = false;
	}

	/// <summary>
	/// Starts the player's cooldowns of the limited-time offers now. With onlyExpired, an offer that
	/// still runs keeps its start; the starter pack's offer is started only with includeStarterPack.
	/// </summary>
	public void StartTimeLimitedOffers(bool onlyExpired, bool includeStarterPack)
	{
		foreach (DataCooldownTime row in data)
		{
			if (row == null || !row.timeLimitedOffer || (row.starterPack && !includeStarterPack)) { continue; }
			if (onlyExpired && PlayerData.CooldownTimes.IsOnCooldown(row.identifier)) { continue; }
			PlayerData.CooldownTimes.SetCooldownUtcNow(row.identifier);
		}
	}
}
