/*
 * Shows a "watch ad to double rewards" panel while the rewarded-ad service reports a video is
 * available, and hides it when it reports none. When a video is watched to the end, it raises
 * onRewardsDoubled. OnEnable resets the panel to hidden and registers the availability callbacks,
 * and OnDisable unregisters them. The watchAdEffectEnd flag records whether the panel is currently
 * shown.
 */
using System;
using TSGUI;
using UnityEngine;

public class DoubleRewardsView : MonoBehaviour
{
    [SerializeField]
    private GameObject rewardContainer = null;
    [SerializeField]
    private TSEffectsGroup watchRewardAdEffectsGroup = null;
    [SerializeField]
    private CanvasGroup watchRewardAdCanvasGroup = null;

    /// <summary>
    /// True once the show effect has played and input is enabled; repeated availability reports
    /// then don't replay the same effect.
    /// </summary>
    private bool watchAdEffectEnd;

    public event Action onRewardsDoubled;

    private void TriggerOnRewardsDoubled()
    {
        if (onRewardsDoubled != null)
        {
            onRewardsDoubled();
        }
    }

    private void OnEnable()
    {
        // Starts invisible and non-clickable until the first available-ad callback reveals it.
        watchRewardAdCanvasGroup.alpha = 0;
        watchRewardAdCanvasGroup.blocksRaycasts = false;
        watchRewardAdCanvasGroup.interactable = false;
        
        watchAdEffectEnd = false;

        SpilAds.RegisterRewardedAdCallbacks(OnVideoAdAvailable, OnVideoAdNotAvailable);
    }

    private void OnDisable()
    {
        // Unregisters the same method pair that OnEnable registered, so a disabled view receives
        // no ad callbacks.
        SpilAds.UnregisterRewardedAdCallbacks(OnVideoAdAvailable, OnVideoAdNotAvailable);
    }

    private void OnVideoAdAvailable()
    {
        AdjustShownContainer(true);
    }

    private void OnVideoAdNotAvailable()
    {
        AdjustShownContainer(false);
    }

    private void AdjustShownContainer(bool adAvailable)
    {
        rewardContainer.SetActive(adAvailable);

        // The container's active state follows every report, but the effect and input change only
        // on a transition. For example, two "available" reports in a row play the effect once.
        if (adAvailable)
        {
            if (!watchAdEffectEnd)
            {
                watchRewardAdEffectsGroup.Play(true);
                watchRewardAdCanvasGroup.blocksRaycasts = true;
                watchRewardAdCanvasGroup.interactable = true;
                watchAdEffectEnd = true;
            }
        }
        else
        {
            if (watchAdEffectEnd)
            {
                watchRewardAdEffectsGroup.Play(false);
                watchRewardAdCanvasGroup.blocksRaycasts = false;
                watchRewardAdCanvasGroup.interactable = false;
                watchAdEffectEnd = false;
            }
        }
    }

    public void OnPress_WatchRewardAd()
    {
        UREvents.TrackClickedMainMenuButton("Double Reward");

        FabricEvents.LogShowVideoAdEvent("Reward Doubler");
        UREvents.TrackShowVideoAdEvent("Reward Doubler");
        SpilAds.ShowRewardedAd(OnWatchedVideoAd);
    }

    private void OnWatchedVideoAd(bool succes)
    {
        // Only a successful view raises the event; a false result leaves the rewards as they are.
        if (!succes)
        {
            return;
        }

        TriggerOnRewardsDoubled();
    }
}
