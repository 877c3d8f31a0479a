/*
 * Bridges notification calls to a Java plugin through Unity's JNI wrappers. The constructor loads
 * the Java class, calls its static start method, then reads its static instance field, which every
 * later call goes through. Show and schedule pass the caller's id, title and message along with
 * fixed priority, icon, background image and sound settings, while cancel passes only the id. Any
 * call made while the instance is null logs a warning and does nothing.
 */
using UnityEngine;

public sealed class AndroidLocalNotificationPlatform : LocalNotificationPlatform
{
	public AndroidLocalNotificationPlatform()
	{
		this.localNotificationsClass = new AndroidJavaClass("com.solnenix.localnotifications.LocalNotifications");
		// start runs before the static instance field is read; if that field is still null
		// afterwards, each call below only logs a warning.
		this.localNotificationsClass.CallStatic("start", new object[0]);
		this.localNotificationsInstance = this.localNotificationsClass.GetStatic<AndroidJavaObject>("instance");
	}

	public override void ShowLocalNotification(int notificationId, string title, string message)
	{
		if (this.localNotificationsInstance == null)
		{
			Debug.LogWarning("AndroidLocalNotificationPlatform::ShowLocalNotification: localNotificationsInstance = null");
			return;
		}
        // The array order forms the Java call's argument list, so it must stay in step with the
        // Java method's parameters.
        this.localNotificationsInstance.Call("ShowLocalNotification", new object[]
		{
			notificationId,
			title,
			message,
			priority,
			iconName,
			bigIconName,
			backgroundImageName,
			playSound
		});
	}

	public override void ScheduleNotification(int notificationId, string title, string message, int waitInSeconds)
	{
		if (this.localNotificationsInstance == null)
		{
			Debug.LogWarning("AndroidLocalNotificationPlatform::ScheduleNotification: localNotificationsInstance = null");
			return;
		}
        // Sends the same eight values as ShowLocalNotification, with the delay appended last.
        this.localNotificationsInstance.Call("ScheduleNotification", new object[]
		{
			notificationId,
			title,
			message,
			priority,
			iconName,
			bigIconName,
			backgroundImageName,
			playSound,
			waitInSeconds
		});
	}

	public override void CancelScheduledNotification(int notificationId)
	{
		if (this.localNotificationsInstance == null)
		{
			Debug.LogWarning("AndroidLocalNotificationPlatform::CancelScheduledNotification: localNotificationsInstance = null");
			return;
		}
		this.localNotificationsInstance.Call("CancelScheduledNotification", new object[]
		{
			notificationId
		});
	}

	/// <summary>
	/// Only logs a warning; nothing reaches the Java side.
	/// </summary>
	public override void CancelAllScheduledNotifications()
	{
		Debug.LogWarning("AndroidLocalNotificationPlatform::CancelAllScheduledNotifications Not Supported!");
	}

	public override void ClearAllLocalNotifications()
	{
		Debug.LogWarning("AndroidLocalNotificationPlatform::ClearAllLocalNotifications Not Supported!");
	}

	private AndroidJavaClass localNotificationsClass;

	private AndroidJavaObject localNotificationsInstance;

	private const string iconName = "ic_stat_notify";

	private const string bigIconName = "ic_stat_notify_color";

	private const string backgroundImageName = "custom_notification_bg_1000x100";

	/// <summary>
	/// 0 matches PRIORITY_DEFAULT in Notification_Priority below and is sent as a plain int.
	/// </summary>
	private const int priority = 0;

	private const bool playSound = true;

	/// <summary>
	/// Priority levels run from -2 (minimum) to 2 (maximum).
	/// </summary>
	private enum Notification_Priority
	{
		PRIORITY_MAX = 2,
		PRIORITY_HIGH = 1,
		PRIORITY_DEFAULT = 0,
		PRIORITY_LOW = -1,
		PRIORITY_MIN = -2
	}
}
