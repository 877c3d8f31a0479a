/*
 * Score challenge league sheet. It finds the highest league open at a player level, the leagues
 * opening at exactly that level, and whether a league is open for the current player.
 */
using UnityEngine;
using System.Collections.Generic;
public class DailyScoreChallengeModel : DataSheetModel<DailyScoreChallengeRecord, DailyScoreChallengeRecordRaw, DailyScoreChallengeIdentifier>
{
	public override DailyScoreChallengeRecord CreateDataSheetRecordInstance(DailyScoreChallengeRecordRaw recordRaw)
	{
		return new DailyScoreChallengeRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.DailyScoreChallenge;
	}

    /// <summary>
    /// Scans every record, skips those with unlockLevel above playerLevel and keeps the greatest
    /// remaining unlockLevel: player level 3 with unlock levels 1, 3 and 8 gives the league at 3.
    /// If nothing is unlocked, reading league on null throws.
    /// </summary>
    public DailyChallengeLeague GetHighestUnlockedLeague(int playerLevel)
    {
        //Might be more effecient to store a current highest unlocked league in the datamodel, but for now that
        //will most likely be a premature optimization
        DailyScoreChallengeRecord highestUnlockedLeagueRecord = null;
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
    /// Returns a new list, empty when no league unlocks at exactly this level.
    /// </summary>
    public List<DailyScoreChallengeRecord> GetNewlyUnlockedRecords(int playerLevel)
    {
        List<DailyScoreChallengeRecord> newlyUnlockedRecords = new List<DailyScoreChallengeRecord>();

        foreach (var record in dataSheetRecords.Values)
        {
            if (record.unlockLevel != playerLevel)
                continue;

            newlyUnlockedRecords.Add(record);
        }

        return newlyUnlockedRecords;
    }

    /// <summary>
    /// Compares against GameController's current player level; throws KeyNotFoundException for an
    /// identifier without a record.
    /// </summary>
    public bool IsLeagueUnlocked(DailyScoreChallengeIdentifier identifier)
    {
        var playerLevel = GameController.PlayerData.Experience.PlayerLevel;
        var record = GetDataSheetRecord(identifier);
        return record.unlockLevel <= playerLevel;
    }

	protected override int IdentifierToInt(DailyScoreChallengeIdentifier identifier)
	{
		return (short)identifier;
	}
}
