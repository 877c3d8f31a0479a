using UnityEngine;


[System.Serializable]
public class PlayerStatisticsModel{

	/// <summary>
	/// The total play time. This is the amount of seconds the player is in the memory.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat totalPlayTime = 0;

	/// <summary>
	/// Returns the secondary instance itself, not a copy; the primary copy's play time is ignored.
	/// </summary>
	public static PlayerStatisticsModel Merge(PlayerStatisticsModel primary, PlayerStatisticsModel secondary){

		return secondary;
	}

}
