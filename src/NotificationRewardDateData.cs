/// <summary>
/// Serializable data holding long date values and a reward ride identifier.
/// </summary>
[System.Serializable]
public class NotificationRewardDateData
{
    public long firstStartupDate;
    public long notificationTriggerDate;

    public long triggerDeltaDate;
    public long triggerDeltaDateHour;

    public string rewardRideIdentifier;
}
