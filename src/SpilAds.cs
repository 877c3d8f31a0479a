// The game's ad facade over the Spil SDK: rewarded videos (with availability listeners), interstitials and
// banners, each gated by the data sheet's switches. On the Spil stand-in no ad is ever available, so a
// rewarded ad answers failure and grants nothing.
using System;
using SpilGames.Unity.Base.Implementations;
using SpilSdk = SpilGames.Unity.Spil;

public static class SpilAds
{
    const string RewardVideo = "rewardVideo", Interstitial = "interstitial", Banner = "banner";

    static event Action onRewardedAdAvailable, onRewardedAdNotAvailable;
    static bool bannerAdsEnabled = true, interstitialAdsEnabled = true;

    // A new listener hears the present availability at once, then every change.
    public static void RegisterRewardedAdCallbacks(Action available, Action notAvailable)
    {
        onRewardedAdAvailable += available;
        onRewardedAdNotAvailable += notAvailable;
        (SpilSdk.Instance.IsAdAvailable(RewardVideo) ? available : notAvailable)?.Invoke();
    }

    public static void UnregisterRewardedAdCallbacks(Action available, Action notAvailable)
    {
        onRewardedAdAvailable -= available;
        onRewardedAdNotAvailable -= notAvailable;
    }

    // onClosed(true) only when the ad was watched to its reward; afterwards listeners hear the new availability.
    public static void ShowRewardedAd(Action<bool> onClosed)
    {
        SpilSdk.Instance.ShowAd(RewardVideo, rewarded =>
        {
            onClosed?.Invoke(rewarded);
            (SpilSdk.Instance.IsAdAvailable(RewardVideo) ? onRewardedAdAvailable : onRewardedAdNotAvailable)?.Invoke();
        });
    }

    public static void ShowInterstitial()
    {
        if (interstitialAdsEnabled) { SpilSdk.Instance.ShowAd(Interstitial, null); }
    }

    public static void ShowBanner(SpilUnityImplementationBase.BannerPosition position, SpilUnityImplementationBase.BannerAdSize size)
    {
        if (bannerAdsEnabled && GameController.ShouldShowBanners) { SpilSdk.Instance.ShowAd(Banner + " " + position + " " + size, null); }
    }

    // The ad service never shows a banner here, so there is none to take down.
    public static void HideBanner() { }

    public static void SetBannerAdsEnabled(bool enabled) { bannerAdsEnabled = enabled; }

    public static void SetInterstitialAdsEnabled(bool enabled) { interstitialAdsEnabled = enabled; }
}
