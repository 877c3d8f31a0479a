/*
 * Keeps saved achievement progress as a list of PlayerAchievement entries plus two running race
 * totals, and answers lookups by identifier through a dictionary that caches list entries as they
 * are found. GetById is the lookup path used by DidCompleteAchievement and SetAchievementProgress.
 * SetAchievementProgress appends unknown identifiers to the list without touching the cache, so
 * GetById caches them on their first lookup. Merge combines two saves by keeping the higher value
 * of each total and of each achievement's progress, while GiveAchievementReward reads the
 * achievement's data sheet record, sends tracking events and hands the reward to RewardManager.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using SelraRo.DebugUtils;
using SelraRo.Debugging;
using UR.Data.Player;
using UnityEngine;

[Serializable]
public class PlayerAchievementModel
{
	public bool completedNewAchievement;

	public PlayerAchievementModel()
	{
		
	}

	/// <summary>
	/// Shares the passed list rather than copying it, and fills the cache up front; a duplicate
	/// identifier in the list makes Dictionary.Add throw.
	/// </summary>
	public PlayerAchievementModel(List<PlayerAchievement> data)
	{
		this.data = data;
		foreach(var entry in data)
		{
			cachedAchievementDict.Add(entry.identifier, entry);
		}
	}

	/// <summary>
	/// Field initializers run before any constructor body, so this cache already exists when the
	/// list constructor fills it.
	/// </summary>
	private Dictionary<AchievementIdentifier, PlayerAchievement> cachedAchievementDict = new Dictionary<AchievementIdentifier, PlayerAchievement>();

    // Saved content
	public List<PlayerAchievement> data = new List<PlayerAchievement>();
	public ObscuredDouble goldEarnedInRaces = 0;
	public ObscuredDouble destructablesKilledInRaces = 0;

	public PlayerAchievement GetById(AchievementIdentifier identifier)
	{
		PlayerAchievement achievement = null;
		// On a cache miss it falls back to a linear scan and caches the first match; it returns
		// null when no entry has the identifier.
		if(!cachedAchievementDict.TryGetValue(identifier, out achievement))
		{
			for(int i = 0; i < data.Count; i++)
			{
				PlayerAchievement a = data[i];
				if(a.identifier == identifier)
				{
					achievement = a;
					cachedAchievementDict.Add(identifier, a);
					break;
				}
			}
		}

		return achievement;
	}

	public bool DidCompleteAchievement(AchievementIdentifier identifier)
	{
		var achievement = GetById(identifier);

		if(achievement == null) { return false; }

		// Progress of 100 or more counts as complete, so 99.9 is not complete and 100 is.
		return achievement.progress >= 100.0;
	}

	public void SetAchievementProgress(AchievementIdentifier identifier, ObscuredDouble progress)
	{
		var achievement = GetById(identifier);
		if(achievement != null)
		{
			achievement.progress = progress;
		}
		else
		{
			// The new entry is not cached here; the next GetById finds it by scanning and caches
			// it then.
			data.Add(new PlayerAchievement(identifier, progress));
		}
	}

	public static PlayerAchievementModel Merge(PlayerAchievementModel primary, PlayerAchievementModel secondary)
	{
		// The merged model is built on primary's own list object, so entries added and progress
		// raised below also show up in primary.data.
		var newAchievementModel = new PlayerAchievementModel(primary.data);  
		newAchievementModel.goldEarnedInRaces = primary.goldEarnedInRaces;
		newAchievementModel.destructablesKilledInRaces = primary.destructablesKilledInRaces;

		// Each total keeps the larger value: primary 500 and secondary 800 gives 800.
		if(secondary.goldEarnedInRaces > newAchievementModel.goldEarnedInRaces)
		{
			newAchievementModel.goldEarnedInRaces = secondary.goldEarnedInRaces;
		}

		if(secondary.destructablesKilledInRaces > newAchievementModel.destructablesKilledInRaces)
		{
			newAchievementModel.destructablesKilledInRaces = secondary.destructablesKilledInRaces;
		}
		
		newAchievementModel.completedNewAchievement = primary.completedNewAchievement || secondary.completedNewAchievement;

		for (int i = 0; i < secondary.data.Count; i++)
        {
			int match = 0;
            for(; match < newAchievementModel.data.Count; match++)
            {
                if(newAchievementModel.data[match].identifier == secondary.data[i].identifier)
                {
                    break;
                }
            }

			if (match < newAchievementModel.data.Count)
            {
				// It already exists in primary use the one with highest progress
				ObscuredDouble primaryProgress = newAchievementModel.data[match].progress;
				ObscuredDouble secondaryProgress = secondary.data[i].progress;

				// On equal progress the primary entry is kept as it is.
				if(secondaryProgress > primaryProgress)
				{
					// Set the primary to use the secondary progress
					newAchievementModel.data[match].progress = secondaryProgress;
				}
				
			}
			else
			{
                // The secondary's entry object itself is appended.
                newAchievementModel.data.Add(secondary.data[i]);
            }
        }
        // Emptying the cache makes later GetById calls rebuild it from the merged list.
        newAchievementModel.cachedAchievementDict.Clear();
        return newAchievementModel;
    }

	public void GiveAchievementReward(AchievementIdentifier identifier)
	{
		bool isMenu = TSSceneManager.IsActiveScene("MainMenu");
		// The reward location is "Menu" while the MainMenu scene is active and "Ingame" otherwise.
		string trackingLocation = isMenu ? "Menu" : "Ingame";
		var record = DataSheetManager.AchievementModel.GetDataSheetRecord(identifier);

		// Track Achievement Complete
		UREvents.TrackUnlockAchievement(record.name);
		SpilEvents.TrackMilestoneAchievedEvent("achievement_" + record.name);

		// Give Reward
		SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.Achievement, new DataReward(record.rewardData), trackingLocation, "");
	}
}
