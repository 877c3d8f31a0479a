/// <summary>
/// Time formatting for countdowns.
/// </summary>
public static class TimeToStringUtil
{
    /// <summary>
    /// Whole minutes and seconds, truncated: 125.7 gives "02:05"; minutes go past 59 (3600 gives
    /// "60:00") and a negative time shows "00:00".
    /// </summary>
    public static string SecondsToStringMMSS(float seconds)
    {
        int total = seconds > 0f ? (int)seconds : 0;
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }
}
