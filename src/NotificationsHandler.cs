/*
 * Schedules and cancels local notifications for a daily bonus, daily quests and daily challenge
 * endings. Each uses a fixed id, except challenges, which use a run of ids starting at 230. Each
 * public entry point works out a delay in seconds and passes it to a private scheduler. That
 * scheduler cancels the id, fetches the translated title and message, and schedules through the
 * LocalNotifications singleton. Bonus and new-quest delays land at the same clock time tomorrow,
 * moved later to eight o'clock when that time is earlier. Challenge delays come from a repeating
 * grid of endings and three DataSheet settings.
 */
using System;
using System.Collections.Generic;

public static class NotificationsHandler
{
    const int C_DAILYBONUS_NOTIFICATION_ID = 20;
    const int C_NEWQUESTS_NOTIFICATION_ID = 21;
    const int C_CLAIMQUESTREWARD_NOTIFICATION_ID = 22;
    /// <summary>
    /// Challenge notifications take ids 230, 231 and so on, one per scheduled ending.
    /// </summary>
    const int C_CHALLENGE_ENDING_NOTIFICATION_ID = 230;

    static LocalNotifications LocalNotifications { get { return Singleton<LocalNotifications>.Instance; } }
    static DailyChallengeController DailyChallengeController { get { return Singleton<DailyChallengeController>.Instance; } }
    static ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    /// <summary>
    /// Returns the seconds from now until the same local time tomorrow, pushed forward by whole
    /// hours when that time falls before 8. For example, 02:30 now gives 08:30 tomorrow, about 30
    /// hours ahead; 14:00 gives exactly 24 hours.
    /// </summary>
    static int GetReasonableSecondsForNextDay()
    {
        var now = DateTime.Now;
        var tomorrow = now.AddDays(1);
        // Only whole hours are added, so minutes are kept: 07:45 becomes 08:45.
        var hoursNeedToWait = Math.Max(0, 8 - tomorrow.Hour);
        return (int)tomorrow.AddHours(hoursNeedToWait).Subtract(DateTime.Now).TotalSeconds;
    }

    static int[] GetSecondsUntilChallengeEndings(int amountOfChallenges = 1, int minimalMinutesFromNow = 0)
    {
        if (amountOfChallenges < 1)
        {
            // Returns one zero rather than an empty array, so the caller still schedules one
            // notification.
            return new int[1];
        }
        var challengeDurationInSeconds = (int)DailyChallengeController.ChallengeTimeSpan.TotalSeconds;
        var nowUtc = DateTime.UtcNow;
        var localNow = nowUtc.ToLocalTime();
        // Endings lie every ChallengeTimeSpan counted from UTC midnight. The result measures to
        // the first ending after now plus minimalMinutesFromNow, counted from that shifted moment.
        // With a one-hour span, 10:50 UTC and a 15-minute shift, (39000+900)%3600 is 300, giving
        // 3300 seconds to 12:00.
        var secondsToFirstEnding = challengeDurationInSeconds - ((int)nowUtc.TimeOfDay.TotalSeconds + minimalMinutesFromNow * 60) % challengeDurationInSeconds;
        var acceptedEndings = new List<int>();
        for (var i = 0; i < amountOfChallenges; i++)
        {
            var secondsToEnding = secondsToFirstEnding + i * challengeDurationInSeconds;
            var localHour = (localNow + new TimeSpan(0, 0, acceptedEndings.Count <= 0 ? secondsToEnding : acceptedEndings[0])).TimeOfDay.Hours;
            // Only hour 9 or later passes; 08:59 or 00:30 is dropped, so the array can be shorter
            // than requested.
            if (localHour > 8)
            {
                acceptedEndings.Add(secondsToEnding);
            }
        }
        return acceptedEndings.ToArray();
    }

    public static void ScheduleDailyBonusNotification()
    {
        var seconds = GetReasonableSecondsForNextDay();
        ScheduleDailyBonusNotificationAfterSeconds(seconds);
    }

    public static void ScheduleChallengeNotifications()
    {
        var amountOfChallenges = DataSheet.Settings.GetInt("amount_of_challenges_to_schedule");
        var minimalMinutesToWait = DataSheet.Settings.GetInt("minimal_minutes_to_wait_until_sending_notification");
        var minutesBeforeEnding = DataSheet.Settings.GetInt("notify_minutes_before_challenge_ends");
        var secondsToChallengeEnding = GetSecondsUntilChallengeEndings(amountOfChallenges, minimalMinutesToWait + minutesBeforeEnding);
        for (var i = 0; i < secondsToChallengeEnding.Length; i++)
        {
            // Endings were searched from now plus wait plus lead time, so adding back only the
            // wait lands each notification lead minutes before its ending. With a 5-minute wait
            // and a 10-minute lead at 10:50 UTC, 3300 plus 300 fires at 11:50 for the 12:00
            // ending.
            secondsToChallengeEnding[i] += minimalMinutesToWait*60;
        }
        ScheduleChallengeNotificationsInSeconds(secondsToChallengeEnding);
    }

    public static void ScheduleDailyQuestNewQuestsAvailableNotification()
    {
        var seconds = GetReasonableSecondsForNextDay();
        ScheduleDailyQuestNewQuestsAvailableNotificationAfterSeconds(seconds);
    }

    public static void ScheduleDailyQuestClaimYourRewardNotification(int hours)
    {
        // Converts whole hours to seconds, e.g. 3 gives 10800.
        var seconds = (int)new TimeSpan(0, hours, 0, 0).TotalSeconds;
        ScheduleDailyQuestClaimYourRewardNotificationAfterSeconds(seconds);
    }

    public static void CancelDailyQuestsNotifications()
    {
        LocalNotifications.CancelScheduledNotification(C_CLAIMQUESTREWARD_NOTIFICATION_ID);
        LocalNotifications.CancelScheduledNotification(C_NEWQUESTS_NOTIFICATION_ID);
    }
    
    static void ScheduleDailyQuestNewQuestsAvailableNotificationAfterSeconds(int seconds)
    {
        LocalNotifications.CancelScheduledNotification(C_NEWQUESTS_NOTIFICATION_ID);
        string message = TSLocalization.GetTranslation("NTF_NEW_QUEST");
        string title = TSLocalization.GetTranslation("daily_quest_title");
        LocalNotifications.ScheduleNotification(C_NEWQUESTS_NOTIFICATION_ID, title, message, seconds);
    }

    static void ScheduleDailyQuestClaimYourRewardNotificationAfterSeconds(int seconds)
    {
        LocalNotifications.CancelScheduledNotification(C_CLAIMQUESTREWARD_NOTIFICATION_ID);
        string message = TSLocalization.GetTranslation("NTF_CLAIM_QUEST");
        string title = TSLocalization.GetTranslation("daily_quest_title");
        LocalNotifications.ScheduleNotification(C_CLAIMQUESTREWARD_NOTIFICATION_ID, title, message, seconds);
    }

    static void ScheduleDailyBonusNotificationAfterSeconds(int seconds)
    {
        LocalNotifications.CancelScheduledNotification(C_DAILYBONUS_NOTIFICATION_ID);

        // Title and message
        string message = TSLocalization.GetTranslation("notification_dailybonus_message");
        string title = TSLocalization.GetTranslation("menu_dailybonus_title_txt");

        LocalNotifications.ScheduleNotification(C_DAILYBONUS_NOTIFICATION_ID, title, message, seconds);
    }

    static void ScheduleChallengeNotificationsInSeconds(params int[] seconds)
    {
        var minutesBeforeEnding = DataSheet.Settings.GetInt("notify_minutes_before_challenge_ends");
        // The translated text is a format string whose placeholder receives the configured lead
        // minutes.
        string message = string.Format(TSLocalization.GetTranslation("NTF_DAILYCHALLENGE_ALMOST_END"), minutesBeforeEnding);
        string title = TSLocalization.GetTranslation("daily_challenge_title");
        for (var i = 0; i < seconds.Length; i++)
        {
            LocalNotifications.CancelScheduledNotification(C_CHALLENGE_ENDING_NOTIFICATION_ID + i);
            LocalNotifications.ScheduleNotification(C_CHALLENGE_ENDING_NOTIFICATION_ID + i, title, message, seconds[i]);
        }
        // A shorter list than an earlier schedule's also cancels the higher ids that one used.
        for (var i = seconds.Length; i < DataSheet.Settings.GetInt("amount_of_challenges_to_schedule"); i++)
        {
            LocalNotifications.CancelScheduledNotification(C_CHALLENGE_ENDING_NOTIFICATION_ID + i);
        }
    }
}
