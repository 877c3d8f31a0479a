/*
 * Base for notification platforms, in which every virtual method has an empty body, so a plain
 * instance silently ignores immediate, scheduled, cancel and clear requests alike; a subclass
 * overrides only the calls it supports.
 */
using UnityEngine;

/// <summary>
/// Common interface for local notification AND scheduled notification platforms
/// </summary>
public class LocalNotificationPlatform {

    // --------------------------------------------------------------------------------------
    // Local notifications

    public virtual void ShowLocalNotification(int notificationId, string title, string message) {}

    // --------------------------------------------------------------------------------------
    // Scheduled notifications

    public virtual void ScheduleNotification(int notificationId, string title, string message, int waitInSeconds) { }

    /// <summary>
    /// The base version ignores the id, so this is a no-op.
    /// </summary>
    public virtual void CancelScheduledNotification(int notificationId) { }

    public virtual void CancelAllScheduledNotifications() { }

    /// <summary>
    /// Also a no-op here.
    /// </summary>
    public virtual void ClearAllLocalNotifications() { }
}
