// The game's reward screen for several rewards at once (RewardManager shows it): the rewards' icons and
// amounts, and, when the reward may be doubled, the watch-an-ad offer of a DoubleRewardsView. It only shows
// rewards; RewardManager grants them (and the doubled part) from the data. For the daily bonus it also shows the
// seven-day login grid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultipleRewardsViewController : TSGUI.TSViewController
{
    [SerializeField] private ChestRewardsContainer rewardsContainer = null;
    [SerializeField] private DoubleRewardsView doubleRewardsView = null;
    [SerializeField] private DailyBonusGridCell[] dailyBonusGridCells = new DailyBonusGridCell[0];

    /// <summary>
    /// Raised when the player watched the ad that doubles the shown rewards.
    /// </summary>
    public event Action onRewardsDoubled;

    public void SetRewards(List<SingleReward> rewards, bool canDouble)
    {
        rewardsContainer.SetRewards(rewards);
        if (doubleRewardsView != null)
        {
            doubleRewardsView.gameObject.SetActive(canDouble);
        }
    }

    /// <summary>
    /// The seven-day login grid, shown for the daily bonus: days 1 to 7, today's tile scaled.
    /// </summary>
    public void ShowDailyBonusGrid(bool show)
    {
        for (int i = 0; i < dailyBonusGridCells.Length; i++)
        {
            dailyBonusGridCells[i].gameObject.SetActive(show);
            dailyBonusGridCells[i].SetData(i + 1);
            dailyBonusGridCells[i].SetScaled(dailyBonusGridCells[i].IsCurrentDayCell());
        }
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        rewardsContainer.ResetAnimation();
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        rewardsContainer.PlayAnimation();
        foreach (DailyBonusGridCell cell in dailyBonusGridCells)
        {
            if (!cell.gameObject.activeSelf) continue;
            cell.PlayInEffect();
            cell.PlayNewRewardEffects();
        }
    }

    public override void Back()
    {
        OnContinueClick();
    }

    public void OnContinueClick()
    {
        if (NavigationController == null || NavigationController.IsInTransition || NavigationController.LocalTopViewController != this)
        {
            return;
        }
        NavigationController.PopViewController(true);
    }

    private void OnEnable()
    {
        if (doubleRewardsView != null) doubleRewardsView.onRewardsDoubled += OnDoubleRewardsWatched;
    }

    private void OnDisable()
    {
        if (doubleRewardsView != null) doubleRewardsView.onRewardsDoubled -= OnDoubleRewardsWatched;
    }

    private void OnDoubleRewardsWatched()
    {
        onRewardsDoubled?.Invoke();
    }
}
