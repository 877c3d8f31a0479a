/*
 * Singleton front end for local notifications. Awake creates the Android platform object, and each
 * public method forwards to it. A method called while that object is null, such as before Awake
 * has run, does nothing. Scheduling can also log the expected fire time.
 */
using System;
using UnityEngine;

public class LocalNotifications : Singleton<LocalNotifications>
{
	public LocalNotifications()
	{
	}

	private void Awake()
	{
        // The Android platform is created with no runtime platform check.
        localNotificationPlatform = new AndroidLocalNotificationPlatform();
	}

	public void ShowLocalNotification(int notificationId, string title, string message)
	{
		if (this.localNotificationPlatform != null)
		{
			this.localNotificationPlatform.ShowLocalNotification(notificationId, title, message);
		}
	}

	public void ScheduleNotification(int notificationId, string title, string message, int waitInSeconds)
	{
		if (GameController.debugMessagesActive)
		{
			// The fire time is computed here from the local clock: a waitInSeconds of 3600 logs
			// the time one hour from now. The plugin itself receives only the delay.
			Debug.LogFormat("Sheduling notification title : '{0}' , for seconds : {1} , at: {2}", title, waitInSeconds, DateTime.Now.AddSeconds(waitInSeconds));
		}
		if (this.localNotificationPlatform != null)
		{
			this.localNotificationPlatform.ScheduleNotification(notificationId, title, message, waitInSeconds);
		}
	}

	public void CancelScheduledNotification(int notificationId)
	{
		if (this.localNotificationPlatform != null)
		{
			this.localNotificationPlatform.CancelScheduledNotification(notificationId);
		}
	}

	public void CancelAllScheduledNotifications()
	{
		if (this.localNotificationPlatform != null)
		{
			this.localNotificationPlatform.CancelAllScheduledNotifications();
		}
	}

	public void ClearAllLocalNotifications()
	{
		if (this.localNotificationPlatform != null)
		{
			this.localNotificationPlatform.ClearAllLocalNotifications();
		}
	}

	private LocalNotificationPlatform localNotificationPlatform;
}
