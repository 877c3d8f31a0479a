/*
 * Keeps achievements in step between local PlayerData and the Social API. Progress and rewards are
 * updated locally first, and then the progress is reported to the platform. A shared coroutine
 * authenticates through SocialAuth and loads the platform achievements once into a cached list. It
 * waits up to ten seconds of unscaled time for them, and each public call acts only inside that
 * coroutine's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialAchievements : Singleton<SocialAchievements>
{
    /// <summary>
    /// Stays null until the platform load callback arrives; being non-null is what counts as
    /// loaded.
    /// </summary>
    private List<IAchievement> achievements;
    private bool didAchievementLoadFail;

    private PlayerData PlayerData => GameController.PlayerData;

    private ParsedDataSheet DataSheet => GameController.DataSheet;

    // ==============================================================================
    // PRIVATE API
    // ==============================================================================

    private void OnAchievementsLoaded(IAchievement[] data)
    {
        // Setting this field ends the polling loop in the load routine.
        achievements = new List<IAchievement>(data);
    }

    // ==============================================================================
    // API
    // ==============================================================================

    public void LoadAchievements(Action<bool> callback = null)
    {
        // This call passes forced as true, while the progress and completion calls pass false.
        StartCoroutine(AuthenticateAndLoadAchievementsRoutine(true, callback));
    }

    public void SetAchievementProgress(AchievementIdentifier identifier, double progress = 100)
    {
        // An identifier with no social counterpart is ignored completely, including its local
        // progress.
        if (!DataSheetManager.AchievementModel.TryGetSocialIdentifier(identifier, out var socialIdentifier))
        {
            return;
        }

        var achievementModel = GameController.PlayerData.Achievements;

        // Can not update achievements that were already completed
        var didCompleteAchievement = achievementModel.DidCompleteAchievement(identifier);
        if (didCompleteAchievement)
        {
            return;
        }

        // Update internal achievements
        achievementModel.SetAchievementProgress(identifier, progress);
        // Any progress of 100 or more counts as completion and gives the reward.
        if (progress >= 100)
        {
            // Give reward
            achievementModel.GiveAchievementReward(identifier);
        }

        // Update social platform
        StartCoroutine(
            AuthenticateAndLoadAchievementsRoutine(false, success =>
            {
                // If authentication or loading fails, the platform report is skipped, but the
                // local progress stays updated.
                if (!success) return;

                Social.ReportProgress(socialIdentifier, progress, reported =>
                {
                    return;
                });
            }));
    }

    /// <summary>
    /// Reports through the callback whether the platform's own record shows the achievement at 100
    /// percent. Unknown identifiers and failed loads both give false.
    /// </summary>
    public void DidCompletedAchievement(AchievementIdentifier identifier, Action<bool> callback)
    {
        if (!DataSheetManager.AchievementModel.TryGetSocialIdentifier(identifier, out var socialIdentifier))
        {
            callback(false);
            return;
        }

        StartCoroutine(
            AuthenticateAndLoadAchievementsRoutine(false, delegate (bool success)
            {
                if (!success)
                {
                    callback(false);
                    return;
                }

                // A successful callback means the list is loaded, so achievements is not null
                // here.
                var achievement = achievements.FindSafe(i => i.id == socialIdentifier);
                callback(achievement != null && achievement.percentCompleted >= 100);
            }));
    }

    private IEnumerator AuthenticateAndLoadAchievementsRoutine(bool forced, Action<bool> callback)
    {
        bool isAuthenticated = false;
        // Waits for SocialAuth's routine to finish; isAuthenticated is set from its callback.
        yield return Singleton<SocialAuth>.Instance.Authenticate(forced, success => isAuthenticated = success);
        if (!isAuthenticated)
        {
            callback?.Invoke(false);
            yield break;
        }

        if (!areAchievementsLoaded)
        {
            Social.LoadAchievements(OnAchievementsLoaded);
            var timeout = 10.0f;
            // The loop polls once per frame. At about 0.016 s per frame, it gives up after roughly
            // 600 frames.
            while (timeout > 0 && !areAchievementsLoaded)
            {
                timeout -= Time.unscaledDeltaTime;
                yield return null;
            }
        }

        // This is true only if the list arrived before the timeout. A later callback still fills
        // the cache for future calls.
        callback?.Invoke(areAchievementsLoaded);
    }

    private bool areAchievementsLoaded => achievements != null;
}
