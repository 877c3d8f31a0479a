// The player's experience points and the level they reach (PlayerData.Experience), from the data sheet's
// user levels. onUserLevelDataUpdated(level, progress to the next level 0..1) tells listeners about changes.
using System;
using UnityEngine;

[Serializable]
public class PlayerExperienceModel
{
    public static event Action<int, float> onUserLevelDataUpdated;

    public PlayerExperience experienceData = new PlayerExperience();
    // The highest level whose level-up has been handed out by CheckLevelUpManually.
    public int lastLevelUpLevel = 1;

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    // The highest level whose total experience the player has reached (level 1 at least).
    public int PlayerLevel
    {
        get
        {
            int level = 1;
            foreach (DataUserLevel row in DataSheet.UserLevels.data)
            {
                if (row.xp <= experienceData.experience && row.level > level) { level = row.level; }
            }
            return level;
        }
    }

    private int ExperienceForLevel(int level)
    {
        DataUserLevel row = DataSheet.UserLevels.data.Find(r => r.level == level);
        return row != null ? row.xp : 0;
    }

    private float NextLevelProgress
    {
        get
        {
            int level = PlayerLevel;
            if (level >= DataSheet.UserLevels.MaximumLevel) { return 1f; }
            int from = ExperienceForLevel(level);
            int to = ExperienceForLevel(level + 1);
            return Mathf.Clamp01((experienceData.experience - from) / (float)Mathf.Max(1, to - from));
        }
    }

    // Adds earned experience; a level reached by it is reported by the next CheckLevelUpManually.
    public void AddExperience(int amount)
    {
        experienceData.experience = experienceData.experience + amount;
        RaiseUpdated();
    }

    // True once for each new level since the last check, so a reward flow can show the level-up first.
    public bool CheckLevelUpManually()
    {
        int level = PlayerLevel;
        if (level <= lastLevelUpLevel) { return false; }
        lastLevelUpLevel = level;
        RaiseUpdated();
        return true;
    }

    private void RaiseUpdated()
    {
        if (onUserLevelDataUpdated != null) { onUserLevelDataUpdated(PlayerLevel, NextLevelProgress); }
    }

    public static PlayerExperienceModel Merge(PlayerExperienceModel primary, PlayerExperienceModel secondary)
    {
        PlayerExperienceModel merged = new PlayerExperienceModel();
        merged.experienceData.experience = Math.Max((int)primary.experienceData.experience, (int)secondary.experienceData.experience);
        merged.lastLevelUpLevel = Math.Max(primary.lastLevelUpLevel, secondary.lastLevelUpLevel);
        return merged;
    }
}
