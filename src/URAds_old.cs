using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class URAds_old : Singleton<URAds_old> {

    // cooldown between ad completes. i.e. 30 seconds between interstitial attempts.
    public const int C_INTERSTITIAL_COOLDOWN_SECONDS = 30;
    public const float C_ADS_INPUTBLOCK_COOLDOWN_TIME = 5f;

    public bool GamePausedByAds { get; private set; }       // we need to know if our game is paused by ads or not (videos etc) so we can skip to the right state on exit of any ad.

    bool adsEnabled = true;
    bool interstitialsEnabled = true;
    bool bannerAdsEnabled = true;
    bool rewardVideoInitiated;
    float adCachedTimeScale = -1;

    DateTime lastInterstitial = new DateTime();
    static Dictionary<string, string> inmobiConsent = new Dictionary<string, string>();
    bool rewardVideoAlreadyRequested;

    private static bool showNonPersonalizedAds = true;      // used for setting GDPR in ad providers.

    Action<bool> requestVideoCallback;
    Action<bool> requestImageCallback;
    Action<bool> showVideoCallback;
    Action<bool> showInterstitialCallback;

    #region Configuration

    ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    #endregion

    #region Public Availability Events
    public static event Action onVideoAdAvailable;

    static void TriggerOnVideoAdAvailable() {
        if (onVideoAdAvailable != null) {
            onVideoAdAvailable();
        }
    }

    public static event Action onVideoAdNotAvailable;

    static void TriggerOnVideoAdNotAvailable() {
        if (onVideoAdNotAvailable != null) {
            onVideoAdNotAvailable();
        }
    }

    #endregion

    public bool BannerAdsEnabled { get { return bannerAdsEnabled; } }

    #region Unity Methods

    void Awake() {

        // With ads off from the start, no reward video is requested at load.
        if (adsEnabled == false) {
            return;
        }

        // init the video ad. 
        RequestAvailable(adType.RewardVideo, null);
    }

    void Start() {
        // Caches the scale so the first resume after an ad has a value to restore.
        adCachedTimeScale = Time.timeScale;
    }

    #endregion

    #region Availability

    public bool IsAdAvailable(adType adType, bool refreshIfNotAvailable, InterstitialProvider optionalProvider = InterstitialProvider.None)
    {
        if (adsEnabled == false)
        {
            return false;
        }

        switch (adType)
        {
            case global::adType.RewardVideo:        // if requesting reward video and ads are enabled and available - return true.
                return IsVideoAdAvailable(refreshIfNotAvailable);
            case global::adType.Interstitial:       // if requesting an interstitial and it's enabled and available - return true.

                if (IsInterstitialAfterCooldownPeriod() == false) {
                    return false;
                }

                switch (optionalProvider) {
                    // None falls through to any provider; an unknown value is handled the same way
                    // below.
                    case InterstitialProvider.None:     // if we're not specifying our provider - return 'true' if ANY interstitial is ready.
                        return IsInterstitialAdAvailable();
                    case InterstitialProvider.AdMob:
                        return IsAdmobInterstitialAvailable();
                    case InterstitialProvider.Chartboost:
                        return IsChartboostInterstitialAvailable();
                }
                return IsInterstitialAdAvailable();
        }

        return false;
    }

    private bool IsInterstitialAfterCooldownPeriod() {

        if (GameController.debugMessagesActive) {
            Debug.LogFormat("Current datetime = {0} , last interstitial time = {1} ", DateTime.UtcNow.ToShortTimeString(), lastInterstitial.ToShortTimeString());
        }

        // Inclusive bound: exactly 30 seconds after the last open or close still counts as cooling
        // down. A default lastInterstitial (year 1) lets the first attempt through.
        if (DateTime.UtcNow <= lastInterstitial.AddSeconds(C_INTERSTITIAL_COOLDOWN_SECONDS)) {
            return false;
        }

        return true;
    }

    private bool IsVideoAdAvailable(bool refreshIfNotAvailable) {

        if (adsEnabled == false) {
            return false;
        }

        // Availability is fixed at true here, so the refresh branch below never runs and callers
        // always see the video as ready while ads are enabled.
        bool available = true;

        if (GameController.debugMessagesActive) {
            Debug.Log("IsVideoAdAvailable = " + available);
        }

        if (available == false) {
            if (refreshIfNotAvailable) {

                RequestAvailable(adType.RewardVideo, null);
            }
        }

        return available;
    }

    public bool IsInterstitialAdAvailable() {

        if (adsEnabled == false) {
            return false;
        }

        return (IsAdmobInterstitialAvailable() || IsChartboostInterstitialAvailable());
    }

    public bool IsAdmobInterstitialAvailable() {

        if (adsEnabled == false) {
            return false;
        }

        return true;
    }

    public bool IsChartboostInterstitialAvailable() {

        if (adsEnabled == false) {
            return false;
        }

        return true;
    }

    void SetAdState(adType adType, bool available) {

        switch (adType) {
            case global::adType.RewardVideo:

                // called on LoadCallback
                if (requestVideoCallback != null) {
                    requestVideoCallback(available);
                    // Cleared after the call so each request callback fires at most once.
                    requestVideoCallback = null;
                }
                // Each load result is also broadcast to the static listeners, whether or not a
                // request callback was waiting.
                if (available) TriggerOnVideoAdAvailable();
                else TriggerOnVideoAdNotAvailable();
                break;

            case global::adType.Interstitial:

                // called on LoadCallback
                if (requestImageCallback != null) {
                    requestImageCallback(available);
                    requestImageCallback = null;
                }

                break;
        }
    }

    /// <summary>
    /// Requests an ad with optional callback to tell us if it's available or not.
    /// </summary>
    /// <param name="adType">Reward video/ Interstitial</param>
    /// <param name="callback">True or False event call</param>
    /// <param name="optionalProvider">Optional ad provider to request, if none chosen - all providers are requested ( only for interstitials ). </param>
    public static void RequestAvailable(adType adType, Action<bool> callback, InterstitialProvider optionalProvider = InterstitialProvider.None) {
        Singleton<URAds_old>.Instance.RequestAvailableInternal(adType, callback, optionalProvider);
    }

    public void RequestAvailableInternal(adType adType, Action<bool> callback, InterstitialProvider optionalProvider) {

        if (adsEnabled == false) {

            // request failed.
            if (callback != null) {
                callback(false);
            }
            return;
        }

        if (GameController.debugMessagesActive) {
            Debug.Log("RequestAvailableInternal " + adType);
        }

        // check if already available.
        bool available = IsAdAvailable(adType, false);
        // An already available ad answers at once and skips the network and provider calls.
        if (available) {

            // if already available. We don't want to re-request...   
            if (GameController.debugMessagesActive) {
                Debug.Log("RequestAvailableInternal: Ad was already requested!");
            }

            if (callback != null) {
                callback(available);    // just skip straight to the callback and return.
            }
            // Listeners hear of a video already available as they hear of a loaded one.
            if (adType == global::adType.RewardVideo) {
                TriggerOnVideoAdAvailable();
            }

            return;
        }

        // IE - no wifi/ internet. we should just ignore internal request IF there is no network connection.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (callback != null) {
                callback(false);
            }
            return;
        }

        switch (adType) {
            case global::adType.RewardVideo:
                // Only one pending request callback is kept; a newer request replaces the older
                // one, which is then never called.
                requestVideoCallback = null;
                requestVideoCallback = callback;    // set the callback we want to call.
                RequestAdMobRewardVideo();
                break;
            case global::adType.Interstitial:

                if (interstitialsEnabled == false) {
                    if (callback != null) {
                        callback(false);
                    }
                    return;
                }

                // Cleared before the cooldown check so a rejected request also drops any earlier
                // pending callback.
                requestImageCallback = null;

                if (IsInterstitialAfterCooldownPeriod() == false) {

                    if (callback != null) {
                        callback(false);
                    }

                    return;

                }

                requestImageCallback = callback;    // set the callback we want to call.

                // setup our callbacks on the ad provider event. This should only get called if AdAvailable == false first.
                switch (optionalProvider) {
                    case InterstitialProvider.AdMob:
                        RequestAdMobInterstitial();
                        break;
                    case InterstitialProvider.Chartboost:
                        RequestChartboostInterstitial();
                        break;
                    default:     // request both call backs - though if we don't have an optional callback. at least one provider should have an ad.
                        if (GameController.debugMessagesActive) {
                            Debug.Log("Requesting both Admob & Chartboost interstitials!");
                        }
                        RequestAdMobInterstitial();
                        RequestChartboostInterstitial();
                        break;
                }
                break;
            default:
                Debug.LogError("Unkown ad request!");
                break;
        }

        // checking in editor requires a fake "check" after certain wait time ( like the real callbacks would take )
        if (Constants.IS_EDITOR) {
            StartCoroutine(EditorRequestAvailableRoutine(adType));
        }
    }


    void RequestAdMobInterstitial() {
        if (GameController.debugMessagesActive) {
            Debug.LogFormat("[URAds] Requesting admob ad with non personalized ads set = '{0}'", showNonPersonalizedAds);
        }
    }

    private void RequestAdMobRewardVideo() {
        if (GameController.debugMessagesActive) {
            Debug.LogFormat("[URAds] Requesting admob ad with non personalized ads set = '{0}'", showNonPersonalizedAds);
        }
    }

    void RequestChartboostInterstitial() {

        // Invoked without a null check, so this throws when RequestAvailable was called with a
        // null callback.
        if (IsChartboostInterstitialAvailable()) {  // if it's already available - show callback here.
            requestImageCallback(true);
            requestImageCallback = null;
        }
    }

    public static void SetGDPR(bool showNonPersonalizedAds) {

        URAds_old.showNonPersonalizedAds = showNonPersonalizedAds;

        if (GameController.debugMessagesActive) {
            Debug.LogFormat("[URAds] Setting non personalized ads for Chartboost & InMobi : {0}", showNonPersonalizedAds);
        }
    }

    IEnumerator EditorRequestAvailableRoutine(adType adType) {

        yield return CoroutineUtil.WaitForSeconds(2);

        OnAdAvailable(adType);
    }

    #endregion

    #region Show Ads

    /// <summary>
    /// Show this type of ad if available, with optional callback when ad closes.
    /// </summary>
    /// <param name="callback"></param>
    public static void ShowRewardingAd(Action<bool> callback = null) {
        Singleton<URAds_old>.Instance.ShowInternal(adType.RewardVideo, callback);
    }

    /// <summary>
    /// Show this type of ad if available, with optional callback when ad closes. This will show any INTERSTITIAL available ( admob or chartboost )
    /// </summary>
    public static void ShowInterstitial(Action<bool> callback = null) {
        Singleton<URAds_old>.Instance.ShowInternal(adType.Interstitial, callback);
    }

    internal static void ShowAdmobInterstitial(Action<bool> callback = null) {
        Singleton<URAds_old>.Instance.ShowInternal(adType.Interstitial, callback, InterstitialProvider.AdMob);
    }

    internal static void ShowChartboostInterstitial(Action<bool> callback = null) {
        Singleton<URAds_old>.Instance.ShowInternal(adType.Interstitial, callback, InterstitialProvider.Chartboost);
    }

    internal static void ShowBanner(string id, RectTransform referenceRectTransform, GameObject bannerParent, Image adMobBannerBlackOutline = null) {

        if (GameController.ShouldShowBanners == false) {
            return;
        }

        if (Singleton<URAds_old>.Instance.adsEnabled == false || Singleton<URAds_old>.Instance.bannerAdsEnabled == false) {
            return;
        }
    }

    internal static void HideBanner(string id) {

        if (Singleton<URAds_old>.Instance.adsEnabled == false || Singleton<URAds_old>.Instance.bannerAdsEnabled == false) {
            return;
        }
    }

    internal static void HideAllBanners() {

        if (Singleton<URAds_old>.Instance.adsEnabled == false || Singleton<URAds_old>.Instance.bannerAdsEnabled == false) {
            return;
        }
    }

    void ShowInternal(adType adType, Action<bool> callback, InterstitialProvider optionalProvider = InterstitialProvider.None) {

        // if our ads are disabled. Always pass false to any non-video requests.
        if (adsEnabled == false && adType != global::adType.RewardVideo) {
            if (callback != null) callback(false);
            return;
        }

        // A reward video still in progress keeps its caller's callback, and a second show of one
        // answers false.
        if (adType == global::adType.RewardVideo && rewardVideoInitiated) {
            if (callback != null) callback(false);
            return;
        }

        // Clears pending show callbacks first so a stale one from an earlier show can never fire
        // for this request.
        showVideoCallback = null;
        showInterstitialCallback = null;

        // for TESTING in editor... always trigger the SUCCESS callback.
        if (Constants.IS_EDITOR) {

            if (CrossPromoVideosEnabled()) {

                if (adType == global::adType.RewardVideo) {

                    if (SingleSceneSingleton<PromoScreenShower>.Exists) {
                        showVideoCallback = callback;
                        rewardVideoInitiated = true;
                        SingleSceneSingleton<PromoScreenShower>.Instance.ShowRewardedPromo((bool success) => {

                            if (success) {
                                OnRewardVideoRewarded();
                            }
                            else {
                                OnRewardVideoClosed();
                            }
                        });
                    }
                    else {
                        if (GameController.debugMessagesActive) {
                            Debug.LogError("Could not show Rewarded Promo - no PromoScreenShower instance found");
                        }
                        if (callback != null) {
                            callback(false);
                        }
                    }
                }
                else {
                    if (callback != null) {
                        callback(true);
                    }
                }

                // With promos on, a missing PromoScreenShower answers the reward callback false.
                return;
            }

            if (callback != null) {
                callback(true);
            }

            return;
        }

        // if available -> SHOW AD
        if (IsAdAvailable(adType, true, optionalProvider)) {

            switch (adType) {
                case global::adType.RewardVideo:
                    showVideoCallback = callback;
                    rewardVideoInitiated = true;
                    break;
                case global::adType.Interstitial:
                    if (interstitialsEnabled == false) {

                        if (callback != null) {
                            callback(false);
                        }

                        return;
                    }

                    showInterstitialCallback = callback;
                    switch (optionalProvider) {
                        case InterstitialProvider.AdMob:

                            if (GameController.debugMessagesActive) {
                                Debug.Log("Now showing an AdMob interstitial!");
                            }
                            break;
                        case InterstitialProvider.Chartboost:
                            // Chartboost and unspecified providers answer false after the callback
                            // was stored, so a later close would fire it a second time with true.
                            if (callback != null) {
                                callback(false);
                            }
                            break;
                        default:
                            if (callback != null) {
                                callback(false);
                            }

                            break;
                    }
                    break;
            }
        }
        else {

            // A reward video falls back to the cross promo; an interstitial answers true.
            if (adType == global::adType.RewardVideo && rewardVideoInitiated == false) {

                if (CrossPromoVideosEnabled()) {
                    if (SingleSceneSingleton<PromoScreenShower>.Exists) {
                        showVideoCallback = callback;
                        rewardVideoInitiated = true;
                        SingleSceneSingleton<PromoScreenShower>.Instance.ShowRewardedPromo((bool success) => {

                            if (success) {
                                OnRewardVideoRewarded();
                            }
                            else {
                                OnRewardVideoClosed();
                            }
                        });
                    }
                    else {
                        if (GameController.debugMessagesActive) {
                            Debug.LogError("Could not show Rewarded Promo - no PromoScreenShower instance found");
                        }
                        if (callback != null) {
                            callback(false);
                        }
                    }
                }
                else if (callback != null) {
                    callback(false);
                }

            }
            else {
                if (callback != null) {
                    callback(true);
                }
            }
        }
    }

    public bool CrossPromoVideosEnabled() {
        // Read from the settings sheet on every call, so the flag can change between shows.
        return DataSheet.Settings.GetBool("show_cross_promo_ads");
    }

    internal void SetGameState(bool enabled) {

        // GamePausedByAds tells other code the pause came from an ad, so the game can move to the
        // right state when the ad ends.
        if (enabled) {

            // Resumes only a pause the ad made, restoring the scale cached when it paused play.
            if (GamePausedByAds) {
                GameController.ResumeGame();
                Time.timeScale = adCachedTimeScale;
            }
            GamePausedByAds = false;
            AudioListener.volume = 1;
        }
        else {
            // Only caches and pauses when play is running, so an ad opening over an already paused
            // game keeps the player's pause and its cached scale.
            if (GameController.IsPaused == false) {

                adCachedTimeScale = Time.timeScale;
                GameController.PauseGame();
                GamePausedByAds = true;
            }
            AudioListener.volume = 0;
        }
    }

    public static void SetActive(bool adsEnabled) {
        UnityEngine.Debug.Log("Setting ads active = " + adsEnabled);

        Singleton<URAds_old>.Instance.adsEnabled = adsEnabled;
    }

    public static void SetBannerAdsEnabled(bool enabled) {
        Singleton<URAds_old>.Instance.bannerAdsEnabled = enabled;
    }

    public static void SetInterstitialAdsEnabled(bool enabled) {
        Singleton<URAds_old>.Instance.interstitialsEnabled = enabled;
    }

    #endregion

    #region Ad Provider Callbacks

    #region Chartboost Callbacks

    void OnInterstitialLoaded() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnInterstitialLoaded");
        }

        SetAdState(adType.Interstitial, true);
    }

    void OnInterstitialFailedToLoad() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnInterstitialFailedToLoad");
        }

        SetAdState(adType.Interstitial, false);
    }

    void OnInterstitialAdOpened() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnInterstitialAdOpened");
        }

        // Stamped on open and again on close, so the cooldown is measured from whichever came
        // last, normally the close.
        lastInterstitial = DateTime.UtcNow;

        SetGameState(false);
    }

    void OnInterstitialClosed() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnInterstitialClosed");
        }

        lastInterstitial = DateTime.UtcNow;

        SetGameState(true);

        if (showInterstitialCallback != null) {
            showInterstitialCallback(true);

        }

        showInterstitialCallback = null;

    }


    #endregion

    #region Admob Callbacks

    void OnAdOpened() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnAdMobRewardVideoOpening");
        }

        SetGameState(false);
    }

    void OnRewardVideoClosed() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnAdMobRewardVideoClosed");
        }

        SetGameState(true);

        if (showVideoCallback != null) {
            showVideoCallback(false);
        }

        showVideoCallback = null;
        rewardVideoInitiated = false;

        // ( refresh potentially on close. )
        RequestAvailable(adType.RewardVideo, null);
    }

    void OnRewardVideoRewarded() {

        if (GameController.debugMessagesActive) {
            Debug.Log("OnAdMobRewardVideoRewarded");
        }

        SetGameState(true);

        if (showVideoCallback != null) {
            showVideoCallback(true);
        }

        showVideoCallback = null;
        rewardVideoInitiated = false;

        // Marks the used video as gone before asking for a new one, so listeners hear it is
        // unavailable.
        SetAdState(adType.RewardVideo, false);

        // ( refresh on reward )
        RequestAvailable(adType.RewardVideo, null);
    }

    #endregion

    #region UR ADS EVENTS

    void OnAdAvailable(adType adType) {
        if (GameController.debugMessagesActive) {
            UnityEngine.Debug.Log("OnAdAvailable : " + adType);
        }

        SetAdState(adType, true);
    }

    void OnAdNotAvailable(adType adType) {

        if (GameController.debugMessagesActive) {
            UnityEngine.Debug.Log("OnAdNotAvailable reason : " + adType);
        }

        SetAdState(adType, false);

        // TRY RESET AD.
        RequestAvailable(global::adType.RewardVideo, null);
    }

    #endregion

    #endregion

}
