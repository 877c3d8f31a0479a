/*
 * Counts login days, treating the "dailylogin" entry in PlayerData.CooldownTimes as the time of
 * the last counted login. IsANewLoginDay raises the count and saves once at least one whole day
 * has passed since that time, then moves the time to now. Merge keeps the higher count of two
 * saves.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerDailyLoginModel
{
    public PlayerDailyLoginData dailyLoginData = new PlayerDailyLoginData();

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public int DailyLoginCount
    {
        get { return dailyLoginData.dailyLoginCount; }
    }

	public bool IsANewLoginDay()
	{
        // Different day - valid login
		if (!DaysHavePassedForIdentifier("dailylogin", 1))
        {
            return false;
        }

        dailyLoginData.dailyLoginCount++;

        Singleton<GameController>.Instance.SavePlayerData(false);
        
        return true;
    }
    
    private bool DaysHavePassedForIdentifier(string cooldownIdentifier, int days)
    {
        DateTime dailyLoginTimeStamp = PlayerData.CooldownTimes.GetTimeStamp(cooldownIdentifier);
        // TotalDays is truncated, so 23.9 hours gives 0 and fails while 25 hours gives 1 and
        // passes; with no saved entry GetTimeStamp returns the default DateTime, so the first
        // check passes.
        if ((int)(DateTime.Now.Subtract(dailyLoginTimeStamp).TotalDays) < days)
        {
            if(GameController.debugMessagesActive) { Debug.LogFormat("{0} : same or previous day since previous login", cooldownIdentifier); }
            return false;
        }

        // The time moves only when the check passes, so the next day counts 24 hours after the
        // last counted login, not at a calendar change.
        PlayerData.CooldownTimes.SetCooldown(cooldownIdentifier, DateTime.Now);
        return true;
    }
    
    private bool SecondsHavePassedForIdentifier(string cooldownIdentifier, int seconds)
    {
        DateTime dailyLoginTimeStamp = PlayerData.CooldownTimes.GetTimeStamp(cooldownIdentifier);
        if ((int)(DateTime.Now.Subtract(dailyLoginTimeStamp).TotalSeconds) < seconds)
        {
            if(GameController.debugMessagesActive) { Debug.LogFormat("{0} : same or previous total seconds since previous login", cooldownIdentifier); }
            return false;
        }

        PlayerData.CooldownTimes.SetCooldown(cooldownIdentifier, DateTime.Now);
        return true;
    }

    public static PlayerDailyLoginModel Merge(PlayerDailyLoginModel primary, PlayerDailyLoginModel secondary)
    {
        // Apart from the count, the merged data keeps the values a new PlayerDailyLoginData starts
        // with.
        PlayerDailyLoginModel merged = new PlayerDailyLoginModel();

        PlayerDailyLoginData primaryData = primary.dailyLoginData;
        PlayerDailyLoginData secondaryData = secondary.dailyLoginData;
        // Take the highest count from both data sets
        merged.dailyLoginData.dailyLoginCount = Mathf.Max(secondaryData.dailyLoginCount, primaryData.dailyLoginCount);

        return merged;
    }
}
