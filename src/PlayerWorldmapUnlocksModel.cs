/*
 * Keeps per-level world map records, each with a level id, an unlocked flag and a level gate shown
 * flag, in one list searched linearly by id. Lookups on unknown ids answer false, while
 * UnlockLevel and the gate methods add a record on a miss, so the list grows as levels are
 * touched. World counts join this list with the data sheet's levels for a world, and Merge folds a
 * second copy into the first.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class PlayerWorldmapUnlocksModel{
	public List<PlayerWorldmapUnlock> data = new List<PlayerWorldmapUnlock>();

	public PlayerWorldmapUnlocksModel(){
		
	}

	/// <summary>
	/// The list is kept by reference, not copied, so changes made through this model show in the
	/// caller's list.
	/// </summary>
	public PlayerWorldmapUnlocksModel(List<PlayerWorldmapUnlock> data){
		this.data = data;
	}

	#region references

	/// <summary>
	/// Gets the data sheet.
	/// </summary>
	/// <value>The data sheet.</value>
	ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	#endregion

	public PlayerWorldmapUnlock GetById(int identifier){
		for(int i=0; i < data.Count; i++){
			if((int)data[i].levelIdentifier == identifier){
				return data[i];
			}
		}

		return null;
	}

	public bool GetIsUnlocked(int identifier){
		PlayerWorldmapUnlock playerWorldmapUnlock = GetById(identifier);
		return (playerWorldmapUnlock != null) ? (bool)playerWorldmapUnlock.isUnlocked : false;
	}

	public bool UnlockLevel(int identifier){
		PlayerWorldmapUnlock playerWorldmapUnlock = GetById(identifier);
		if(playerWorldmapUnlock != null){
			playerWorldmapUnlock.isUnlocked = true;
		}else{
			data.Add(new PlayerWorldmapUnlock(identifier, true, false));
		}

		// Reports the flag only for a record that already existed, so an unlock that adds a new
		// record returns false.
		return (playerWorldmapUnlock != null) ? (bool)playerWorldmapUnlock.isUnlocked : false;
	}

	public int GetNumberOfLevelsUnlockedInWorld(int worldId)
	{
		int unlockedLevels = 0;

		List<DataLevel> levelList = this.DataSheet.Levels.GetAllLevelsForWorld(worldId);

		for(int i = 0; i < levelList.Count; i++)
		{
			DataLevel level = levelList[i];
			if(level == null)
			{
				continue;
			}

			if(this.GetIsUnlocked(level.id))
			{
				unlockedLevels++;
			}
		}

		return unlockedLevels;
	}

	public bool HasUnlockedWorld(int worldId)
	{
		return GetNumberOfLevelsUnlockedInWorld(worldId) > 0;
	}

	public bool DidShowLevelBlockForLevel(int identifier, bool isUnlocked){
		PlayerWorldmapUnlock playerWorldmapUnlock = GetById(identifier);

		// A miss records the level with the given unlocked state and the gate not yet shown, then
		// answers false.
		if(playerWorldmapUnlock == null)
		{
			data.Add( new PlayerWorldmapUnlock( identifier, isUnlocked, false ) );

			return false;
		}

		return (bool)playerWorldmapUnlock.isLevelGateShown;
	}

	public void SetShowLevelBlockForLevel(int identifier){
		PlayerWorldmapUnlock playerWorldmapUnlock = GetById(identifier);

		if(playerWorldmapUnlock == null)
		{
			data.Add( new PlayerWorldmapUnlock( identifier, false, true ) );
			return;
		}

		playerWorldmapUnlock.isLevelGateShown = true;
	}

	/// <summary>
	/// Merge the specified playerworldmapunlocks.
	/// </summary>
	/// <param name="primary">Primary.</param>
	/// <param name="secondary">Secondary.</param>
	public static PlayerWorldmapUnlocksModel Merge(PlayerWorldmapUnlocksModel primary, PlayerWorldmapUnlocksModel secondary){
		// The result shares primary's list, so primary itself receives the merged records.
		PlayerWorldmapUnlocksModel result = new PlayerWorldmapUnlocksModel( primary.data );

		for(int i = 0 ; i < secondary.data.Count; i++){
			int index = 0;
			// Leaving this loop with index equal to Count means no record has that id.
			for(; index < result.data.Count; index++){
				if((int)result.data[index].levelIdentifier == (int)secondary.data[i].levelIdentifier){
					break;
				}
			}

			if(index < result.data.Count){
				PlayerWorldmapUnlock current = result.data[index];
				PlayerWorldmapUnlock secondaryUnlock = secondary.data[i];

				// Unlocked in either copy stays unlocked, and the gate flag is kept from primary;
				// for example, level 3 locked in primary and unlocked in secondary ends unlocked.
				current.isUnlocked = (bool)current.isUnlocked || (bool)secondaryUnlock.isUnlocked;
			}else{
				result.data.Add(secondary.data[i]);
			}
		}

		return result;
	}
}
