/// <summary>
/// Cancels eight scheduled local notifications, ids 4 through 11, through the LocalNotifications
/// singleton. The class holds no state, and its only public member is this cancel call.
/// </summary>
public class FreeRideNotificationHandler
{
    /// <summary>
    /// The ids run 4 to 11 with no gaps. Cancelling works by id alone, so these must not overlap
    /// the ids NotificationsHandler uses: 20 to 22, and 230 upward.
    /// </summary>
    const int C_NOTIFICATION_ID_ONE_HOUR = 4;
    const int C_NOTIFICATION_ID_ONE_DAY = 5;
    const int C_NOTIFICATION_ID_DAY_TWO = 6;
    const int C_NOTIFICATION_ID_DAY_THREE = 7;
    const int C_NOTIFICATION_ID_DAY_FOUR = 8;
    const int C_NOTIFICATION_ID_DAY_FIVE = 9;
    const int C_NOTIFICATION_ID_DAY_SIX = 10;
    const int C_NOTIFICATION_ID_DAY_SEVEN = 11;

    static LocalNotifications LocalNotifications { get { return Singleton<LocalNotifications>.Instance; } }

    public static void CancelScheduledNotifications()
    {
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_ONE_HOUR);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_ONE_DAY);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_DAY_TWO);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_DAY_THREE);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_DAY_FOUR);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_DAY_FIVE);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_DAY_SIX);
        LocalNotifications.CancelScheduledNotification(C_NOTIFICATION_ID_DAY_SEVEN);
    }
}
