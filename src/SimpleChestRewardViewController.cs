/*
 * Shows a reward chest whose type and contents come from SetRewards, waits for one tap to play its
 * opening animation, then lets the player leave. ViewWillAppear resets the chest view, the tap
 * hint and the opened flag, and ViewDidAppear shows the chest. The open and continue handlers
 * share didOpenChest, so leaving is refused until the chest has been opened and its animation has
 * finished. The back action goes through the same continue path and its guards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TSUtils;

public sealed class SimpleChestRewardViewController : TSGUI.TSViewController
{
    [Header("Objects")]
    [SerializeField] private Text textTitle = null;
    [SerializeField] private CanvasGroup textTapToOpen = null;
    [SerializeField] private ChestRewardView chestRewardView = null;

    // State
    private bool didOpenChest = false;

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        chestRewardView.Prepare();

        if (textTapToOpen != null)
        {
            textTapToOpen.alpha = 1f;
        }

        // Reset on every appearance so that a reused controller needs a fresh tap before it can be
        // left again.
        didOpenChest = false;
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        chestRewardView.Show();

        // Send UR Event.
        UREvents.SetCurrentScreen("Chest Reward");
    }

    public void SetRewards(DailyQuestGrandPrizeChestType chestType, List<SingleReward> rewards)
    {
        chestRewardView.SetRewards(chestType, rewards);

        string translationKey = string.Empty;

        // Maps the chest type to a title key. PLATINUM uses the surprise chest text, and any value
        // not listed here falls through to the free chest title.
        switch (chestType)
        {
            case DailyQuestGrandPrizeChestType.BRONZE:
                translationKey = "chest_bronze_txt";
                break;
            case DailyQuestGrandPrizeChestType.SILVER:
                translationKey = "chest_silver_txt";
                break;
            case DailyQuestGrandPrizeChestType.GOLD:
                translationKey = "chest_gold_txt";
                break;
            case DailyQuestGrandPrizeChestType.PLATINUM:
                translationKey = "chest_surprisechest_text";
                break;
            default:
                translationKey = "chest_free_txt";
                break;
        }

        textTitle.text = TSLocalization.GetTranslation(translationKey);
    }

    public override void Back()
    {
        // Back shares every guard of the continue button, so it does nothing until the chest has
        // been opened and its animation has ended.
        OnContinueClick();
    }

    public void OnOpenChestClick()
    {
        // The chest opens once per appearance. Taps while the animation runs, or after the chest
        // is open, are ignored.
        if (didOpenChest || chestRewardView.IsPlayingChestAnimation)
        {
            return;
        }

        if (textTapToOpen != null)
        {
            textTapToOpen.alpha = 0f;
        }

        didOpenChest = true;
        chestRewardView.PlayOpenChest();
    }

    public void OnContinueClick()
    {
        if (!didOpenChest)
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

        // The flag is cleared before the pop so that a late tap on this instance cannot pass the
        // opened check.
        chestRewardView.Hide();

        didOpenChest = false;
        NavigationController.PopViewController(true);
    }
}
