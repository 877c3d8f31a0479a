/*
 * Distance challenge league sheet. It answers which league a player level has reached, which
 * leagues unlock at exactly that level, and whether one league is open for the current player.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyDistanceChallengeModel : DataSheetModel<DailyDistanceChallengeRecord, DailyDistanceChallengeRecordRaw, DailyDistanceChallengeIdentifier>
{
	public override DailyDistanceChallengeRecord CreateDataSheetRecordInstance(DailyDistanceChallengeRecordRaw recordRaw)
	{
		return new DailyDistanceChallengeRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.DailyDistanceChallenge;
	}

    /// <summary>
    /// Keeps the record with the greatest unlockLevel not above playerLevel, the first one seen
    /// winning ties: unlock levels 1, 5 and 10 with player level 7 give the league at 5. If no
    /// league is unlocked, the record stays null and reading league throws NullReferenceException.
    /// </summary>
    public DailyChallengeLeague GetHighestUnlockedLeague(int playerLevel)
    {
        //Might be more effecient to store a current highest unlocked league in the datamodel, but for now that
        //will most likely be a premature optimization
        DailyDistanceChallengeRecord highestUnlockedLeagueRecord = null;
        foreach (var record in dataSheetRecords.Values)
        {
            if (record.unlockLevel > playerLevel)
                continue;

            if (highestUnlockedLeagueRecord == null)
            {
                highestUnlockedLeagueRecord = record;
                continue;
            }

            if (highestUnlockedLeagueRecord.unlockLevel < record.unlockLevel)
            {
                highestUnlockedLeagueRecord = record;
                continue;
            }
        }

        return highestUnlockedLeagueRecord.league;
    }

    /// <summary>
    /// Exact match only, so a level that unlocks nothing gives an empty list; the order follows the
    /// dictionary's enumeration.
    /// </summary>
    public List<DailyDistanceChallengeRecord> GetNewlyUnlockedRecords(int playerLevel)
    {
        List<DailyDistanceChallengeRecord> newlyUnlockedRecords = new List<DailyDistanceChallengeRecord>();

        foreach (var record in dataSheetRecords.Values)
        {
            if (record.unlockLevel != playerLevel)
                continue;

            newlyUnlockedRecords.Add(record);
        }

        return newlyUnlockedRecords;
    }

    /// <summary>
    /// Reads the live player level from GameController; an identifier without a record throws
    /// KeyNotFoundException.
    /// </summary>
    public bool IsLeagueUnlocked(DailyDistanceChallengeIdentifier identifier)
    {
        var playerLevel = GameController.PlayerData.Experience.PlayerLevel;
        var record = GetDataSheetRecord(identifier);
        return record.unlockLevel <= playerLevel;
    }

	protected override int IdentifierToInt(DailyDistanceChallengeIdentifier identifier)
	{
		return (short)identifier;
	}
}
