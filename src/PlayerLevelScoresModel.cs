// The player's best result per level (PlayerData.LevelScores) and the stars and level unlocks that follow from
// them. Stars use the data sheet's requirements with the rule of DataRewardsModel.GetStarsRewarded (Normal mode).
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerLevelScoresModel
{
    public List<PlayerLevelScore> data = new List<PlayerLevelScore>();

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    private PlayerLevelScore GetById(int levelId)
    {
        return data.Find(s => (int)s.levelIdentifier == levelId);
    }

    private static bool IsCompleted(float time)
    {
        return time > 0f && time < float.MaxValue;
    }

    // float.MaxValue when the level was never finished.
    public float GetLevelFastestTimeById(int levelId)
    {
        PlayerLevelScore score = GetById(levelId);
        return score != null && IsCompleted(score.fastestTime) ? (float)score.fastestTime : float.MaxValue;
    }

    // Keeps the best score and the fastest time; returns true when the time is a new record.
    public bool SetLevelResult(int levelId, long score, float time, bool didCollectDiamond)
    {
        PlayerLevelScore entry = GetById(levelId);
        if (entry == null)
        {
            data.Add(new PlayerLevelScore(levelId, score, time, didCollectDiamond));
            return true;
        }

        bool newRecord = IsCompleted(time) && time < GetLevelFastestTimeById(levelId);
        if (newRecord) { entry.fastestTime = time; }
        if (score > entry.highScore) { entry.highScore = score; }
        entry.didCollectDiamond = entry.didCollectDiamond || didCollectDiamond;
        return newRecord;
    }

    private int GetStars(PlayerLevelScore score)
    {
        if (!IsCompleted(score.fastestTime)) { return 0; }
        long[] requirements = DataSheet.Levels.GetStarScoreRequirements(score.levelIdentifier);
        int stars = 0;
        while (stars < requirements.Length && score.fastestTime <= requirements[stars]) { stars++; }
        return stars;
    }

    private int CountLevels(int minimumStars)
    {
        return data.FindAll(s => GetStars(s) >= minimumStars).Count;
    }

    public int GetTotalLevelStars()
    {
        int total = 0;
        foreach (PlayerLevelScore score in data) { total += GetStars(score); }
        return total;
    }

    public int GetTotalBronzeStars() { return CountLevels(1); }
    public int GetTotalSilverStars() { return CountLevels(2); }
    public int GetTotalGoldStars() { return CountLevels(3); }

    // Levels open one after another: level 1 first, then each level after a finished one.
    public int GetLastUnlockedLevelBasedOnPlayerLevelAndScores()
    {
        int levelCount = DataSheet.Levels.LevelCount;
        int level = 1;
        while (level < levelCount && IsCompleted(GetLevelFastestTimeById(level))) { level++; }
        return level;
    }

    public bool HasUnlockedAllLevels()
    {
        return GetLastUnlockedLevelBasedOnPlayerLevelAndScores() >= DataSheet.Levels.LevelCount;
    }

    public static PlayerLevelScoresModel Merge(PlayerLevelScoresModel primary, PlayerLevelScoresModel secondary)
    {
        PlayerLevelScoresModel merged = new PlayerLevelScoresModel { data = new List<PlayerLevelScore>(primary.data) };
        foreach (PlayerLevelScore score in secondary.data)
        {
            merged.SetLevelResult(score.levelIdentifier, score.highScore, score.fastestTime, score.didCollectDiamond);
        }
        return merged;
    }
}
