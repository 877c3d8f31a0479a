/*
 * Shows the super prize chest with its countdown timer and a bottom banner ad, lets the player
 * claim and open the chest once it is ready, and then returns to the previous screen. Prepare has
 * to run before the screen is pushed, because it supplies the location passed to the claim and the
 * callback run after the screen has disappeared. ViewWillAppear reloads the chest contents from
 * the reward data sheet on each appearance. The banner is shown in ViewDidAppear and hidden in
 * ViewWillDisappear, and didOpenChest links the open and continue handlers.
 */
using System;
using TSUtils;
using UnityEngine;
using UnityEngine.UI;
using SpilGames.Unity.Base.Implementations;

public sealed class SuperPrizeViewController : TSGUI.TSViewController {
    [SerializeField] private CanvasGroup textTapToOpen = null;
    [SerializeField] private SuperPrizeTimerView timerView = null;
    [SerializeField] private ChestRewardView chestRewardView = null;
    [SerializeField] private RectTransform adMobBannerRT = null;
    [SerializeField] private GameObject bannerParentObject = null;
    [SerializeField] private Image adMobBannerBlackOutline = null;
	
	//*** STATES ***/
    private bool didOpenChest = false;
	private string fromLocation;
    private Action onDoneShowingCallback;

    private PlayerData PlayerData {get {return GameController.PlayerData;}}
    private ParsedDataSheet DataSheet {get {return GameController.DataSheet;}}
    public void Prepare(string fromLocation, Action onDoneShowing = null)
    {
        this.fromLocation = fromLocation;

        this.onDoneShowingCallback = onDoneShowing;
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        // The timer refreshes itself while the chest is waiting. It is switched off once the prize
        // is claimed.
        timerView.UpdateViewAutomatically = true;



        // Initialize chest display
        {
            DataRewards superprizeRewardData = DataSheet.Rewards.GetById("superprize_reward");

            chestRewardView.SetRewards(
                DailyQuestGrandPrizeChestType.GOLD,
                superprizeRewardData.rewardData.CreateRewardCollection()
                );
        }

        // Setup chest package
        chestRewardView.Prepare();

        if (textTapToOpen != null)
        {
            textTapToOpen.alpha = 1f;
        }

        didOpenChest = false;
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        chestRewardView.Show();

        // Send UR Event.
        UREvents.SetCurrentScreen("Chest Reward");
        
        // The in-layout banner object is deactivated, and the banner ad is requested at the bottom
        // of the screen.
        bannerParentObject.SetActive(false);
        SpilAds.ShowBanner(SpilUnityImplementationBase.BannerPosition.BOTTOM, SpilUnityImplementationBase.BannerAdSize.SMART_BANNER);
    }
	
	public override void ViewWillDisappear(bool animated)
	{
		SpilAds.HideBanner();
		base.ViewWillDisappear(animated);
	}

    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(animated);

        // The callback is not cleared, so it runs again on each later disappearance unless Prepare
        // replaces it.
        if (onDoneShowingCallback != null)
        {
            onDoneShowingCallback();
        }
    }

    public override void Back()
    {
        // Back passes true, which lets the player leave without opening the chest. The continue
        // button passes false and needs the chest opened first.
        OnContinueClick(true);
    }

    public void OnOpenChestClick()
    {
        if (didOpenChest || chestRewardView.IsPlayingChestAnimation)
        {
            return;
        }

        if (!Singleton<SuperPrize>.Instance.IsSuperPrizeReady)
        {
            return;
        }

        // The claim is made before the animation starts and uses the location given to Prepare.
        Singleton<SuperPrize>.Instance.ClaimSuperPrize(fromLocation);

        timerView.UpdateViewAutomatically = false;

        if (textTapToOpen != null)
        {
            textTapToOpen.alpha = 0f;
        }

        didOpenChest = true;
        chestRewardView.PlayOpenChest();
    }

    public void OnContinueClick(bool explicitBack)
    {
        if (!explicitBack && !didOpenChest)
        {
            return;
        }

        if (chestRewardView.IsPlayingChestAnimation)
        {
            return;   
        }

        if (NavigationController == null || NavigationController.IsInTransition)
        {
            return;
        }

        if (NavigationController.LocalTopViewController != this)
        {
            return;
        }

        if (SingleSceneSingleton<RewardManager>.Instance.RewardScreenIsShowing)
        {
            return;
        }

        // Check for a level up.
        if (didOpenChest)
        {
            bool didLevelUp = PlayerData.Experience.CheckLevelUpManually();

            if (didLevelUp)
            {
                return;
            }
        }

        chestRewardView.Hide();

        didOpenChest = false;
        NavigationController.PopViewController(true);
    }
}
