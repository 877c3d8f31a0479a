using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Saved start times of named cooldowns, in ticks. The cooldown durations come from the data sheet.
/// </summary>
[Serializable]
public class PlayerCooldownTimesModel
{
    // Saved content
    public List<PlayerCooldownTime> cooldownTimes = new List<PlayerCooldownTime>();

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    public PlayerCooldownTimesModel()
    {

    }
    
	private Dictionary<string, PlayerCooldownTime> cachedCooldowntimesDictionary = new Dictionary<string, PlayerCooldownTime>();
    
	/// <summary>
	/// A null identifier or a null entry gives null. Only hits are cached, so a missing identifier
	/// is rescanned on every call.
	/// </summary>
	private PlayerCooldownTime GetById(string identifier)
    {
		if(identifier == null) { return null; }
		PlayerCooldownTime cooldowntime = null;
		if(!cachedCooldowntimesDictionary.TryGetValue(identifier, out cooldowntime))
		{
			for(int i = 0; i < cooldownTimes.Count; i++)
			{
				PlayerCooldownTime c = cooldownTimes[i];
				if(c == null) { continue; }
				if(c.identifier == identifier)
				{
					cooldowntime = c;
					
					cachedCooldowntimesDictionary.Add(identifier, c);
					
					break;
				}
			}
		}

		return cooldowntime;
    }
    
    public bool IsOnCooldown(string identifier)
    {
        var data = GetById(identifier);
        if (data == null) { return false; }

        var time = DataSheet.CooldownTimes.GetTimeById(identifier);
        var cooldownEnds = new DateTime(data.timestamp) + time;

		// Fix for people changing their time in settings to after cooldown ends or some other weird time hijinx
		// If the remaining time is MORE than the cooldown time we're indicating clock time has gone backwards since cooldown started
		// In that event just set cooldown to false since this can't have data quality issues
		int remainingTime = (int)(cooldownEnds - DateTime.UtcNow).TotalSeconds;

        // The cooldown has expired once the current time reaches the start plus the duration.
        if (DateTime.UtcNow >= new DateTime(data.timestamp) + time) { return false; }
        // A remaining time at or above the full duration means the clock went back after the
        // start. For example, with a 3600 s duration and the clock moved back 10 min right after
        // starting, 4200 s remain. This case counts as off cooldown.
        if (remainingTime >= time.TotalSeconds) { return false; }

        return true;
    }

    /// <summary>
    /// Returns the whole seconds left, truncated, or -1 when there is no entry, the cooldown has
    /// expired or the clock went back.
    /// </summary>
    public int GetTimeLeftInSecondsOnCooldown(string identifier)
    {
        var data = GetById(identifier);

        if (data != null)
        {
            var time = DataSheet.CooldownTimes.GetTimeById(identifier);
            var cooldownEnds = new DateTime(data.timestamp) + time;

			// Fix for people changing their time in settings to after cooldown ends or some other weird time hijinx
			// If the remaining time is MORE than the cooldown time we're indicating clock time has gone backwards since cooldown started
			// In that event just set cooldown to false since this can't have data quality issues
			int remainingTime = (int)(cooldownEnds - DateTime.UtcNow).TotalSeconds;

			if (remainingTime >= time.TotalSeconds) { return -1; }
			if (remainingTime <= 0) { return -1; }
			return remainingTime;
        }

        return -1;
    }

    /// <summary>
    /// An absent entry gives the default DateTime (year 1), so elapsed-time checks treat it as long
    /// over.
    /// </summary>
    public DateTime GetTimeStamp(string identifier)
    {
        var data = GetById(identifier);

        if (data != null){ return new DateTime(data.timestamp); }

        return new DateTime();
    }

    public void SetCooldownUtcNow(string identifier)
    {
        SetCooldown(identifier, DateTime.UtcNow);
    }

    public void SetCooldown(string identifier, DateTime timestamp)
    {
        bool updateExisting = false;
        var data = GetById(identifier);

        if (data != null)
        {
            data.timestamp = timestamp.Ticks;
            updateExisting = true;
        }

        if (!updateExisting)
        {
            // The new entry is not cached here; the next GetById caches it.
            cooldownTimes.Add(new PlayerCooldownTime { identifier = identifier, timestamp = timestamp.Ticks });
        }
    }

    public static PlayerCooldownTimesModel Merge(PlayerCooldownTimesModel primary, PlayerCooldownTimesModel secondary)
    {
        PlayerCooldownTimesModel merged = new PlayerCooldownTimesModel();
        // The list is copied but its entries are shared, so raising a timestamp below also changes
        // primary's entry.
        merged.cooldownTimes = new List<PlayerCooldownTime>(primary.cooldownTimes);
       
        for (int i = 0; i < secondary.cooldownTimes.Count; i++)
        {
            int match = 0;
            for(; match < merged.cooldownTimes.Count; match++)
            {
                if(secondary.cooldownTimes[i].identifier == merged.cooldownTimes[match].identifier)
                {
                    break;
                }
            }

            if (match < merged.cooldownTimes.Count)
            {
                long primaryTime = merged.cooldownTimes[match].timestamp;
                long secondaryTime = secondary.cooldownTimes[i].timestamp;
                // The later start wins because it leaves the longer cooldown: starts at 10:00 and
                // 10:05 keep 10:05.
                if (secondaryTime > primaryTime)
                {
                    merged.cooldownTimes[match].timestamp = secondaryTime;
                }
            }
            else
            {
                merged.cooldownTimes.Add(secondary.cooldownTimes[i]);
            }
        }
    
        return merged;
    }
}
