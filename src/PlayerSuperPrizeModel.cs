using UnityEngine;

using System;


/// <summary>
/// Handles the PlayerSuperprize information.
/// </summary>
[System.Serializable]
public class PlayerSuperPrizeModel{

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat savedSPTime;

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong lastSavedSPTimestamp;

	#region reference

	ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	/// <summary>
	/// Gets the player data.
	/// </summary>
	/// <value>The player data.</value>
	PlayerData PlayerData
	{
		get
		{
			return GameController.PlayerData;
		}
	}
	#endregion

	/// <summary>
	/// Gets the player's total amount of super prize time.
	/// </summary>
	/// <value>The super prize time.</value>
	public float SuperPrizeTime
	{
		get
		{
			return (float)savedSPTime;
		}
	}

	/// <summary>
	/// Checks if the saved data is in a valid time window
	/// </summary>
	public bool ValidateSavedTime(){

		// The timestamp is read as DateTime ticks in local time. A zero timestamp gives a gap of
		// centuries, so the check fails.
		DateTime lastSavedSPDt = new DateTime((long)lastSavedSPTimestamp);

		// Check if quit time fits the window
		DateTime now = DateTime.Now;
		TimeSpan timeDif = now - lastSavedSPDt;
		// The timestamp moves to now even when the check fails. The next call measures the gap
		// from this call, not from the last successful save.
		lastSavedSPTimestamp = now.Ticks;

		// A gap of exactly one hour or more fails. For example, 59 minutes passes and 60 minutes
		// fails.
		if(timeDif.TotalHours >= 1){
			return false;
		}

		return true;
	}

	/// <summary>
	/// Adds the specified amount of time to the player's total amount of SP secomds.
	/// </summary>
	/// <param name="amount"> the amount of seconds to be added to the player's total amount of seconds.</param>
	public void AddTime(float amount){
		// check for player to have played to long when he was offline
		if(!ValidateSavedTime()){
			// After a long absence the amount passed in is dropped, not added to the zeroed total.
			ResetTime();
			return;
		}

		savedSPTime = (float)savedSPTime + amount;
	}

	/// <summary>
	/// Resets the amount superprize time to 0.
	/// </summary>
	public void ResetTime(){
		savedSPTime = 0f;
	}

	public static PlayerSuperPrizeModel Merge(PlayerSuperPrizeModel primary, PlayerSuperPrizeModel secondary){

		PlayerSuperPrizeModel result = new PlayerSuperPrizeModel();

		// The larger saved time wins, with the later timestamp, so the next AddTime still counts on.
		if((float)primary.savedSPTime >= (float)secondary.savedSPTime)
		{
			result.savedSPTime = primary.savedSPTime;
		}else{
			result.savedSPTime = secondary.savedSPTime; 
		}
		result.lastSavedSPTimestamp = Math.Max((long)primary.lastSavedSPTimestamp, (long)secondary.lastSavedSPTimestamp);


		return result;
	}
}
