/*
 * Answers daily-challenge questions about a league from one of two data sheets, picked on each
 * call by Constants.DAILYCHALLENGE_TYPE: the distance sheet for TimeChallenge and the score sheet
 * for ScoreChallenge. Most queries convert the shared DailyChallengeLeague to that sheet's own
 * identifier through the private converters, fetch the row and return one field. GetTrackSize
 * always reads the distance sheet and GetMaxScoreDifference the score sheet, whichever type is
 * active. The per-type queries throw ArgumentException for any other challenge type, and the
 * converters throw MissingMemberException for any league outside Bronze, Silver and Gold.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public static class DailyChallengeModel
{
  /// <summary>
  /// These are the keys GetLocalizationKey returns, one per league, and they don't depend on the
  /// challenge type.
  /// </summary>
  private const string DAILYCHALLENGE_LOCALIZATIONKEY_BRONZE = "dailychallenge_league_bronze";
  private const string DAILYCHALLENGE_LOCALIZATIONKEY_SILVER = "dailychallenge_league_silver";
  private const string DAILYCHALLENGE_LOCALIZATIONKEY_GOLD = "dailychallenge_league_gold";
  
  /// <summary>
  /// Appends to reward.otherPrizes, comma-separated, the identifier text of each record that
  /// GetNewlyUnlockedRecords reports for the player's current level. Example: otherPrizes "" with
  /// new records A and B ends as "A,B", and starting from "X" it ends as "X,A,B". Any other
  /// challenge type falls through and leaves the reward unchanged.
  /// </summary>
  public static void AddLeaguesUnlockedForPlayerLevel(DataReward reward)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        {
          var unlockedTimeChallengeRecords = DataSheetManager.DailyDistanceChallengeModel.GetNewlyUnlockedRecords(GameController.PlayerData.Experience.PlayerLevel);
          foreach (var timeChallengeRecord in unlockedTimeChallengeRecords)
          {
            // A comma goes in only once the text is non-empty, so the first entry gets no leading
            // separator.
            if (reward.otherPrizes != string.Empty)
              reward.otherPrizes += ",";
            reward.otherPrizes += timeChallengeRecord.identifier.GetIdentifier();
          }
          break;
        }
      case DailyChallengeType.ScoreChallenge:
        {
          var unlockedScoreChallengeRecords = DataSheetManager.DailyScoreChallengeModel.GetNewlyUnlockedRecords(GameController.PlayerData.Experience.PlayerLevel);
          foreach (var scoreChallengeRecord in unlockedScoreChallengeRecords)
          {
            if (reward.otherPrizes != string.Empty)
              reward.otherPrizes += ",";
            reward.otherPrizes += scoreChallengeRecord.identifier.GetIdentifier();
          }
          break;
        }
    }
  }

  /// <summary>
  /// Asks the active sheet model whether the league's row counts as unlocked; the unlock rule
  /// itself lives in that model.
  /// </summary>
  public static bool IsLeagueUnlocked(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.IsLeagueUnlocked(DTCIdentifier);

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.IsLeagueUnlocked(DSCIdentifier);

      default:
        throw new ArgumentException(
          string.Format("trying to get IsLeagueUnlocked with invalid gamemode {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Builds a new DataReward from the league row's rewardDataWinner on every call, so each caller
  /// gets its own instance.
  /// </summary>
  public static DataReward GetRewardWinner(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return new DataReward(DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).rewardDataWinner);

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return new DataReward(DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).rewardDataWinner);

      default:
        throw new ArgumentException(
          string.Format("trying to get IsLeagueUnlocked with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Uses the player's current level from GameController.PlayerData; the overload below accepts any
  /// level.
  /// </summary>
  public static DailyChallengeLeague GetHighestUnlockedLeague()
  {
    return GetHighestUnlockedLeague(GameController.PlayerData.Experience.PlayerLevel);
  }

  /// <summary>
  /// Delegates to the active sheet model, which works out the highest league the given level
  /// reaches.
  /// </summary>
  public static DailyChallengeLeague GetHighestUnlockedLeague(int playerLevel)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        return DataSheetManager.DailyDistanceChallengeModel.GetHighestUnlockedLeague(playerLevel);

      case DailyChallengeType.ScoreChallenge:
        return DataSheetManager.DailyScoreChallengeModel.GetHighestUnlockedLeague(playerLevel);

      default:
        throw new ArgumentException(
          string.Format("trying to GetHighestUnlockedLeague with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Returns the league row's timerDuration from whichever sheet the challenge type selects.
  /// </summary>
  public static float GetTimerDuration(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).timerDuration;

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).timerDuration;

      default:
        throw new ArgumentException(
          string.Format("trying to get GetTimerDuration with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Experience for a win in this league, read from the active sheet's row.
  /// </summary>
  public static int GetExperienceWinner(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).experienceWinner;

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).experienceWinner;

      default:
        throw new ArgumentException(
          string.Format("trying to get GetExperienceWinner with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Experience for a loss in this league, with the same lookups as GetExperienceWinner.
  /// </summary>
  public static int GetExperienceLoser(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).experienceLoser;

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).experienceLoser;

      default:
        throw new ArgumentException(
          string.Format("trying to get GetExperienceWinner with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Returns the goal as an int: targetDistance from the distance sheet under TimeChallenge, or
  /// targetScore from the score sheet under ScoreChallenge.
  /// </summary>
  public static int GetTargetValue(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).targetDistance;

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).targetScore;

      default:
        throw new ArgumentException(
          string.Format("trying to get IsLeagueUnlocked with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Extension on DailyChallengeLeague. Both types share one branch that reads trackSegments from
  /// the distance sheet, so that sheet's row for the league is read even during a score challenge.
  /// </summary>
  public static int GetTrackSize(this DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {          
      case DailyChallengeType.TimeChallenge:
      case DailyChallengeType.ScoreChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).trackSegments;

      default:
        throw new ArgumentException(
          string.Format("trying to GetTrackSize with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Both types share one branch that reads maxscoredifference from the score sheet, so the score
  /// sheet's row for the league is read even during a time challenge.
  /// </summary>
  public static int GetMaxScoreDifference(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).maxscoredifference;

      default:
        throw new ArgumentException(
          string.Format("trying to GetMaxScoreDifference with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Player level at which the league unlocks, read from the active sheet's row.
  /// </summary>
  public static int GetUnlockLevel(DailyChallengeLeague identifier)
  {
    switch (Constants.DAILYCHALLENGE_TYPE)
    {
      case DailyChallengeType.TimeChallenge:
        var DTCIdentifier = ConvertToTimeIdentifier(identifier);
        return DataSheetManager.DailyDistanceChallengeModel.GetDataSheetRecord(DTCIdentifier).unlockLevel;

      case DailyChallengeType.ScoreChallenge:
        var DSCIdentifier = ConvertToScoreIdentifier(identifier);
        return DataSheetManager.DailyScoreChallengeModel.GetDataSheetRecord(DSCIdentifier).unlockLevel;

      default:
        throw new ArgumentException(
          string.Format("trying to get IsLeagueUnlocked with invalid DailyChallengeType {0}", Constants.DAILYCHALLENGE_TYPE));
    }
  }

  /// <summary>
  /// Maps the league to its localization key without consulting the challenge type or any sheet;
  /// any league other than the three listed throws ArgumentException.
  /// </summary>
  public static string GetLocalizationKey(DailyChallengeLeague identifier)
  {
    switch (identifier)
    {
      case DailyChallengeLeague.Bronze:
        return DAILYCHALLENGE_LOCALIZATIONKEY_BRONZE;
      case DailyChallengeLeague.Silver:
        return DAILYCHALLENGE_LOCALIZATIONKEY_SILVER;
      case DailyChallengeLeague.Gold:
        return DAILYCHALLENGE_LOCALIZATIONKEY_GOLD;

      default:
        throw new ArgumentException(
          string.Format("trying to GetLocalizationKey with invalid DailyChallengeLeague {0}", identifier));
    }
  }

  /// <summary>
  /// Maps each league to the score-sheet identifier of the same name; a value outside the three
  /// leaves the switch and reaches the MissingMemberException.
  /// </summary>
  private static DailyScoreChallengeIdentifier ConvertToScoreIdentifier(DailyChallengeLeague identifier)
  {
    switch (identifier)
    {
      case DailyChallengeLeague.Bronze:
        return DailyScoreChallengeIdentifier.Bronze;
      case DailyChallengeLeague.Silver:
        return DailyScoreChallengeIdentifier.Silver;
      case DailyChallengeLeague.Gold:
        return DailyScoreChallengeIdentifier.Gold;
    }
    throw new MissingMemberException(string.Format("Missing conversion from DailyChallengeLeague to DailyScoreChallengeIdentifier for {0}", identifier));
  }

  /// <summary>
  /// Makes the same one-to-one mapping onto the distance-sheet identifiers, used by the
  /// TimeChallenge branches and by GetTrackSize.
  /// </summary>
  private static DailyDistanceChallengeIdentifier ConvertToTimeIdentifier(DailyChallengeLeague identifier)
  {
    switch (identifier)
    {
      case DailyChallengeLeague.Bronze:
        return DailyDistanceChallengeIdentifier.Bronze;
      case DailyChallengeLeague.Silver:
        return DailyDistanceChallengeIdentifier.Silver;
      case DailyChallengeLeague.Gold:
        return DailyDistanceChallengeIdentifier.Gold;
    }
    throw new MissingMemberException(string.Format("Missing conversion from DailyChallengeLeague to DailyTimeChallengeIdentifier for {0}", identifier));
  }
}
