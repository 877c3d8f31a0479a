/*
 * Shows a queue of Tapjoy rewards one at a time in a single panel. SetRewards stores the list by
 * reference, and OnEnable starts the first reveal when the list is not empty. Each reveal removes
 * the first entry, so the caller's list empties as the rewards are shown. Presses of the next
 * button are ignored while a reveal runs, and once the list is empty, the next press plays the
 * panel's out effects and pops the screen. The pack highlight effect is off while the screen is up
 * and comes back on after it has disappeared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TSUtils;

public sealed class TapjoyRewardViewController : TSGUI.TSViewController
{
    #region Inspector
    [Header("Texts")]
    [SerializeField]
    private Text textRewardTitle;
    [SerializeField]
    private Text textRewardDescriptionOne;
    [SerializeField]
    private Text textRewardDescriptionTwo;

    [Header("Reward panels")]
    [SerializeField]
    private RewardPanel rewardPanelOne;

    [System.Serializable]
    private class RewardPanel
    {
        public GameObject parentGameObject = null;
        public Text textRewardValue = null;
        public Image imageReward = null;
        public List<TSGUI.TSEffectsGroup> inEffects = new List<TSGUI.TSEffectsGroup>();
        public List<TSGUI.TSEffectsGroup> outEffects = new List<TSGUI.TSEffectsGroup>();

        public void PlayInEffects()
        {
            for (int i = 0; i < inEffects.Count; i++)
            {
                inEffects[i].Play();
            }
        }

        public void PlayOutEffects()
        {
            for (int i = 0; i < outEffects.Count; i++)
            {
                outEffects[i].Play();
            }
        }
    }
    #endregion Inspector

    public RewardSource source;

    public List<SingleReward> rewardsToShow;
    public SingleReward singleRewardToShow;
    /// <summary>
    /// Starts true so that presses before the first reveal finishes are ignored. Each reveal sets
    /// it back to false after its wait.
    /// </summary>
    private bool isShowingRewardAnimation = true;

    private RewardManager RewardManager { get { return SingleSceneSingleton<RewardManager>.Instance; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        PackHighlightEffect.SetHighlightEffect(false);
    }

    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);
    }

    void OnEnable()
    {
        // A missing or empty list means there is nothing to show, so the screen is enabled without
        // starting a reveal or sending the screen event.
        if (rewardsToShow == null || rewardsToShow.Count == 0)
        {
            return;
        }

        if (rewardsToShow == null || rewardsToShow.Count == 0)
        {
            NavigationController.PopViewController(true);
            return;
        }
        StartCoroutine(ShowNextRewardRoutine()); // Toon eerste item!

        // Send UR Event.
        UREvents.SetCurrentScreen("Tapjoy Reward Popup");
    }

    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(animated);

        PackHighlightEffect.SetHighlightEffect(true);
    }

    public void OnPress_NextButton()
    {
        if (isShowingRewardAnimation || NavigationController == null)
        {
            return;
        }

        // For example, with three rewards, OnEnable shows the first and leaves two. Two presses
        // show the rest, and the fourth press finds the list empty and closes the screen.
        if (rewardsToShow == null || rewardsToShow.Count == 0)
        {
            rewardPanelOne.PlayOutEffects();
            NavigationController.PopViewController(true);
            return;
        }
        else
        {
            StartCoroutine(ShowNextRewardRoutine());
        }
    }

    public void SetRewards(RewardSource source, List<SingleReward> rewardsToShow, int doubledTimes = 0)
    {
        this.source = source;
        this.rewardsToShow = rewardsToShow;
    }

    /// <summary>
    /// Shows the next reward and blocks input while its effects play.
    /// </summary>
    private IEnumerator ShowNextRewardRoutine()
    {
        // Needs at least one entry in rewardsToShow. Both callers check this before starting the
        // routine.
        isShowingRewardAnimation = true;

        rewardPanelOne.PlayOutEffects();
        rewardPanelOne.PlayInEffects();

        // Set properties content
        SetReward(rewardsToShow[0]);
        rewardsToShow.RemoveAt(0);
        // Input stays blocked for this 0.4 second wait while the in and out effects play.
        yield return CoroutineUtil.WaitForSecondsRealtime(0.4f); // Time to wait to show the next item
        isShowingRewardAnimation = false;
    }

    /// <summary>
    /// Sets the reward's content.
    /// </summary>
    /// <param name="reward">The reward to show</param>
    private void SetReward(SingleReward reward)
    {
        // Set the icon sprite
        RewardPanel panel = rewardPanelOne;

        Sprite newIconSprite = RewardManager.GetSprite(SpriteSize.Large, reward.rewardType, reward.rewardType);

        if (newIconSprite == null)
        {
            Debug.Log("Unable to get sprite! rewardType = " + reward.rewardType + ", rewardValue = " + reward.rewardValue);
        }

        // Set the icon
        panel.imageReward.sprite = newIconSprite;

        // Set the icon size
        if (newIconSprite != null)
        {
            // Sizes the icon to the sprite's own pixel rect. When no sprite was found, the
            // previous size is kept.
            panel.imageReward.rectTransform.sizeDelta = new Vector2(newIconSprite.rect.width, newIconSprite.rect.height);
        }

        panel.textRewardValue.text = reward.rewardValue;

        // Holds the reward now on display, which stays readable from outside after the list entry
        // has been removed.
        singleRewardToShow = reward;
    }
}
