/*
 * Drives the daily quest screen. When the view appears, it copies the serialized sprites into the
 * quest panels and ticket items, then fills them from the quest manager's quests and tickets,
 * matching quests to panels by slot index. Next it plays animations. New-quest "available" effects
 * start first and raise isPlayingNewQuestsAnimation, which the progress-bar, progress-text and
 * ticket coroutines wait on before animating. Quest panels animate one after another, then
 * tickets, and each quest or ticket is flagged afterwards so its effect is not replayed. Button
 * callbacks claim quest rewards, replace quests, claim the grand prize chest, and leave toward the
 * special offer or the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestViewController : TSGUI.TSViewController {
    [Header("Sprites")]
    [SerializeField]
    private Sprite ticketSprite;
    [SerializeField]
    private Sprite noTicketSprite;
    [SerializeField]
    private Sprite checkSprite;
    [SerializeField]
    private Sprite thumbsSprite;
    
    [Header("Background sprites")]
    [SerializeField]
    private Sprite purpleMainBackground;
    [SerializeField]
    private Sprite purpleRewardBackground;
    [SerializeField]
    private Sprite orangeMainBackground;
    [SerializeField]
    private Sprite orangeRewardBackground;
    
    [Header("Reward sprites")]
    [SerializeField]
    private Sprite goldRewardSprite;
    [SerializeField]
    private Sprite diamondRewardSprite;
    [SerializeField]
    private Sprite xpRewardSprite;
    
    [Header("Chest sprites")]
    [SerializeField]
    private Sprite bronzeChestSprite;
    [SerializeField]
    private Sprite silverChestSprite;
    [SerializeField]
    private Sprite goldChestSprite;
    [SerializeField]
    private Sprite platinumChestSprite;
    
    [Header("Images")]
    [SerializeField]
    private Image chestImage;
    
    [Header("Misc")]
    [SerializeField]
    private GameObject mainMenuButtonParentObj;
    [SerializeField]
    private Button grandprizeButton;
    [SerializeField]
    private AnimationCurve progressbarCurve;
    [SerializeField]
    private TSGUI.TSEffectsGroup grandPrizeEffect;
    [Header("External")]
    [SerializeField]
    private ResultsSpecialOfferViewController specialofferViewController;

    /// <summary>
    /// Held true by QuestIsAvailableAnimation for half a second. The progress and ticket coroutines
    /// check it each frame, so they begin only after the new-quest effects.
    /// </summary>
    private bool isPlayingNewQuestsAnimation = false;
    private Action externalBackButtonAction;

    [Header("Collections")]
    [SerializeField]
    private List<TicketItem> ticketItems = new List<TicketItem>();
    [SerializeField]
    private List<QuestPanel> questPanels = new List<QuestPanel>();

    private URQuestManager QuestManager { get { return GameController.QuestManager; } }
    private RewardManager RewardManager { get { return SingleSceneSingleton<RewardManager>.Instance; } }
    private GameController GameController { get { return Singleton<GameController>.Instance; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public bool SwitchSceneToMainMenu { get; set; }
    /// <summary>
    /// Passed to RewardManager.Reward as the screen label, which tells the results flow apart from
    /// the main-menu flow.
    /// </summary>
    private string ScreenName { get { return SwitchSceneToMainMenu ? "Daily Quest Results" : "Daily Quest Main Menu"; } }

    /// <summary>
    /// Start effects run in sequence (quest bars first, then tickets), while new quest "available"
    /// effects start before them, at once, and set isPlayingNewQuestsAnimation, which the sequenced
    /// effects wait on before animating.
    /// </summary>
    public override void ViewDidAppear(bool animated) {
        base.ViewDidAppear(animated);
        // Must run before RefreshItems, because UpdateButtonsAndClaimability picks each panel's
        // backgrounds from the sprites copied in here.
        SetSpriteValues();
        RefreshItems();
        UREvents.SetCurrentScreen("Daily Quest Overview");
        // Runs after RefreshItems: UpdateQuestItems resets the in-effect of quests still flagged
        // as new, and this call then plays that effect and clears the flag. Starting those
        // coroutines sets isPlayingNewQuestsAnimation at once, before PlayStartEffects reaches its
        // first wait.
        UpdateQuestpanelEffects();
        StartCoroutine(PlayStartEffects());
        // The chest wiggles only while enough tickets are held, and its loop ends by itself once
        // they are spent.
        if (grandPrizeEffect != null && QuestManager.HasEnoughTickets()) {
            this.StartCoroutine(ChestWiggleEffect());
        }
        QuestManager.HasSeenQuestsForToday = true;
    }

    /// <summary>
    /// Nests the two coroutines so that every quest bar animation finishes before any ticket effect
    /// plays.
    /// </summary>
    private IEnumerator PlayStartEffects() {
        yield return StartCoroutine(StartQuestPanelEffects());
        yield return StartCoroutine(TicketEffects());
    }

    public override void ViewWillDisappear(bool animated) {
        base.ViewWillDisappear(animated);
        // Clears the shared back action only when it still holds this view's action, leaving
        // another view's handler in place.
        if (PlayerStatsViewController.CurrentBackAction == externalBackButtonAction) {
            PlayerStatsViewController.CurrentBackAction = null;
        }
    }

    /// <summary>
    /// Repeats a 0.9 s wiggle followed by a 2 s rest. It checks the ticket count on each cycle, so
    /// it stops after the grand prize is claimed.
    /// </summary>
    private IEnumerator ChestWiggleEffect() {
        while (QuestManager.HasEnoughTickets()) {
            grandPrizeEffect.Play();
            // Small pause after effect to allow the wiggle to start before resetting (works instantly otherwise)
            yield return CoroutineUtil.WaitForSecondsRealtime(0.9f);
            grandPrizeEffect.ResetTweensManual();
            // Rotation is set back to zero here as well as the tween reset, so each cycle starts
            // with the chest upright.
            chestImage.transform.localRotation = Quaternion.identity;
            yield return CoroutineUtil.WaitForSecondsRealtime(2);
        }
    }

    #region Updaters
    /// <summary>
    /// Copies this controller's serialized sprites into each item. QuestPanel and TicketItem choose
    /// between these sprites later but keep them hidden from the inspector.
    /// </summary>
    private void SetSpriteValues() {
        for (int i = 0; i < ticketItems.Count; i++) {
            TicketItem ticketItem = ticketItems[i];
            if (ticketItem == null) {
                continue;
            }
            ticketItem.UpdateSpriteImages(ticketSprite, checkSprite, thumbsSprite);
        }
        for (int i = 0; i < questPanels.Count; i++) {
            QuestPanel panel = questPanels[i];
            if (panel == null) {
                continue;
            }
            panel.UpdateSpriteImages(purpleMainBackground, purpleRewardBackground, orangeMainBackground, orangeRewardBackground);
        }
    }

    /// <summary>
    /// Returning early when chestImage is missing also leaves the grand prize button untouched. A
    /// chest type outside the four known values clears the sprite.
    /// </summary>
    private void UpdateGrandPrizeValues() {
        // Set the image
        if (chestImage == null) {
            return;
        }
        DataDailyQuestGrandPrize currentChestData = QuestManager.GetCurrentGrandPrize();
        DailyQuestGrandPrizeChestType chestType = DataSheet.DailyQuestGrandPrize.GetGrandPrizeChestTypeFromString(currentChestData.chestType);
        switch (chestType) {
            case DailyQuestGrandPrizeChestType.BRONZE: {
                chestImage.sprite = bronzeChestSprite;
                break;
            }
            case DailyQuestGrandPrizeChestType.SILVER: {
                chestImage.sprite = silverChestSprite;
                break;
            }
            case DailyQuestGrandPrizeChestType.GOLD: {
                chestImage.sprite = goldChestSprite;
                break;
            }
            case DailyQuestGrandPrizeChestType.PLATINUM: {
                chestImage.sprite = platinumChestSprite;
                break;
            }
            default: {
                chestImage.sprite = null;
                break;
            }
        }
        if (grandprizeButton != null) {
            // The claim button is visible only while the ticket count is enough for a grand prize.
            grandprizeButton.gameObject.SetActive(QuestManager.HasEnoughTickets());
        }
    }

    /// <summary>
    /// Fills each panel from the quest in its slot. It shows the previous progress values so that
    /// StartQuestPanelEffects can animate from them to the current ones.
    /// </summary>
    private void UpdateQuestItems() {
        List<URQuest> allQuests = QuestManager.GetAllQuests();
        for (int i = 0; i < questPanels.Count; i++) {
            QuestPanel panel = questPanels[i];
            if (panel == null) {
                continue;
            }
            // Quests are matched by SlotIndex, not by list position, so the manager's list may be
            // in any order.
            URQuest quest = allQuests.Find(q => q.SlotIndex == i);
            bool isActive = quest != null;
            // If this slot is active, update the values and check for claimability
            panel.UpdateAvailability(isActive);
            if (!isActive) {
                continue;
            }
            panel.UpdateTexts(quest.GetTitle(), quest.GetDescription(), quest.RewardQuantity.ToString());
            // A finished quest stays unclaimable while NeedsToDoPreviousVisuals is set, so the
            // claim button does not appear before its bar has been animated.
            bool isClaimable = quest.IsCompleted && !quest.NeedsToDoPreviousVisuals;
            // Quests completed instantly have no progress bar or text to show.
            panel.SetProgressionParentObjectActive(!quest.IsCompletedOnInstant);
            panel.UpdateButtonsAndClaimability(isClaimable, QuestManager.CanReplaceQuest());
            if (!quest.IsCompletedOnInstant) {
                panel.UpdateProgressbarAndText(quest.PreviousVisualProgress, quest.PreviousProgressValue, quest.Quantity);
            }
            
            // Reset new quest effects if needed
            if (quest.IsNewQuest) {
                // Puts the in-effect back to its start so UpdateQuestpanelEffects can play it from
                // there.
                panel.ResetAvailableEffect();
            }
            
            Sprite newRewardImageSprite = null;
            // Any reward type other than diamonds or XP, gold included, shows the gold sprite.
            switch (quest.RewardType) {
                case QuestRewardType.DIAMONDS:
                    newRewardImageSprite = diamondRewardSprite;
                    break;
                case QuestRewardType.XP:
                    newRewardImageSprite = xpRewardSprite;
                    break;
                case QuestRewardType.GOLD:
                default:
                    newRewardImageSprite = goldRewardSprite;
                    break;
            }
            panel.UpdateRewardImage(newRewardImageSprite);
        }
    }

    /// <summary>
    /// Handles only quests that have pending visuals, one panel at a time. The bar and text
    /// coroutines run together and both are awaited; then the buttons switch to the real completion
    /// state, and the quest records its current progress as the shown one. Instantly completed
    /// quests skip the animation but still get the button update.
    /// </summary>
    private IEnumerator StartQuestPanelEffects() {
        // One second of unscaled time per animated panel.
        int duration = 1;
        List<URQuest> questList = QuestManager.GetAllQuests();
        for (int i = 0; i < questPanels.Count; i++) {
            QuestPanel panel = questPanels[i];
            if (panel == null) {
                continue;
            }
            URQuest quest = questList.Find(q => q.SlotIndex == i);
            if (quest == null) {
                continue;
            }
            if (!quest.NeedsToDoPreviousVisuals) {
                continue;
            }
            if (!quest.IsCompletedOnInstant) {
                // Both coroutines start together, and yielding on each in turn waits until both
                // have finished.
                Coroutine progressbarRoutine = StartCoroutine(ProgressbarAnimation(panel, quest, duration));
                Coroutine progressbarTextRoutine = StartCoroutine(ProgressbarTextAnimation(panel, quest, duration));
                yield return progressbarRoutine;
                yield return progressbarTextRoutine; 
            }
            panel.UpdateButtonsAndClaimability(quest.IsCompleted, QuestManager.CanReplaceQuest());
            quest.UpdatePreviousVisualProgress();
        }
    }
    
    /// <summary>
    /// Reads start and target before waiting on the new-quest flag. It then eases the fill along
    /// progressbarCurve over duration seconds of Time.unscaledDeltaTime, so it still runs when
    /// Time.timeScale is 0.
    /// </summary>
    private IEnumerator ProgressbarAnimation(QuestPanel panel, URQuest quest, float duration) {
        float startProgress = quest.PreviousVisualProgress;
        float targetProgress = quest.Progress;
        
        while(isPlayingNewQuestsAnimation) {
            yield return null;
        }          
        
        float curTime = 0;
        while(curTime < duration) {
            curTime += Time.unscaledDeltaTime;
            float animProgress = curTime / duration;
            float eval = this.progressbarCurve.Evaluate(animProgress);
            
            //Diff is the amount of progress needed to allocate correctly through curve
            //Consider: startProgress = 0, target progress = 0.8, animProgress = 0.5, curve alreadu applied (eval = 0.8)
            //This would result in: 0 + (0.8 - 0) * 0.8 = 0.64
            float diff = targetProgress - startProgress;
            float newProgress = startProgress + (diff * eval); 
            panel.UpdateProgressbar(newProgress);
            // A curve that rises above 1 would push the fill past the target. The loop stops
            // there, and the line after it snaps the bar to the exact target.
            if (newProgress > targetProgress) {
                break;
            }
            yield return null;
        }
        panel.UpdateProgressbar(targetProgress);
    }
    
    /// <summary>
    /// Moves the number linearly rather than along the curve: each frame adds that frame's share of
    /// the total gain. With start 2, target 5 and a 1 s duration, a 0.1 s frame adds 0.3.
    /// </summary>
    private IEnumerator ProgressbarTextAnimation(QuestPanel panel, URQuest quest, float animDuration) {
        float startProgressValue = quest.PreviousProgressValue;
        float targetProgressValue = quest.ProgressValue;
        int maxAmount = quest.Quantity;
        
        // Change the score text itself animated
        float currentVal = startProgressValue;
        float scoreToAdd = targetProgressValue - startProgressValue;

        while(isPlayingNewQuestsAnimation) {
            yield return null;
        }

        float startTime = Time.unscaledTime;
        while (startTime + animDuration > Time.unscaledTime) {
            float part = Time.unscaledDeltaTime / animDuration;
            currentVal = currentVal + (part * scoreToAdd);
            // Frame steps rarely add up to exactly the gain, so the value is capped at the target.
            if (currentVal > targetProgressValue) {
                currentVal = targetProgressValue;
            }
            panel.UpdateProgressText(currentVal, maxAmount);
            yield return null;
        }
        // When time runs out the value may still be short of the target, so it is set exactly
        // here.
        currentVal = targetProgressValue;
        panel.UpdateProgressText(currentVal, maxAmount);
    }

    /// <summary>
    /// Marks one ticket as today's: the first slot whose ticket was completed on the current UTC
    /// date, or else the first slot with no ticket yet. With tickets earned yesterday and today,
    /// slot 1 is today's; with only yesterday's ticket, empty slot 1 is. Once one slot is chosen,
    /// later slots never qualify.
    /// </summary>
    private void UpdateTicketItems() {
        bool hasSetTodayTicket = false;
        for (int i = 0; i < ticketItems.Count; i++) {
            TicketItem ticketItem = ticketItems[i];
            if (ticketItem == null) {
                continue;
            }
            
            bool hasCompletedTicket = QuestManager.Tickets.IsInRange(i);
            // Date of the ticket (default if not completed)
            DateTime timestamp = default(DateTime);
            if (hasCompletedTicket) {
                // The stored value is read as ticks, and the resulting date is compared with
                // DateTime.UtcNow.Date below.
                timestamp = new DateTime(QuestManager.Tickets[i].CompletedTimestamp);    
            }
            bool isTodayItem = false;
            if (!hasSetTodayTicket) {
                isTodayItem = timestamp.Date == DateTime.UtcNow.Date || timestamp == default(DateTime);
                hasSetTodayTicket = isTodayItem;
            }
            ticketItem.UpdateValues(hasCompletedTicket, isTodayItem, timestamp);

            //Start the effect
            if (hasCompletedTicket) {
                URTicket ticket = QuestManager.Tickets[i];
                if (!ticket.HasShownReceivedEffect) {
                    // Hides a newly earned ticket and its status mark so that TicketEffects can
                    // reveal them with the earned effect.
                    ticketItem.ResetEarnedEffect();
                }
            }
        }
    }

    /// <summary>
    /// For each ticket not yet shown, one after another, plays the earned effect, waits 0.2 s, then
    /// plays the status pop. It then flags the ticket so later visits show it without animation.
    /// </summary>
    private IEnumerator TicketEffects() {
        for (int i = 0; i < ticketItems.Count; i++) {
            TicketItem ticketItem = ticketItems[i];
            if (ticketItem == null) {
                continue;
            }
            
            if (!QuestManager.Tickets.IsInRange(i)) {
                continue;
            }
            
            URTicket ticket = QuestManager.Tickets[i];
            if (!ticket.HasShownReceivedEffect) {
                while (isPlayingNewQuestsAnimation) {
                    yield return null;
                }
                ticketItem.StartEarnedEffect();
                yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
                ticketItem.StartStatusEffect();
                ticket.HasShownReceivedEffect = true;
            }
        }
    }

    /// <summary>
    /// Starts one available-effect coroutine per new quest, and they all run together. The new flag
    /// is cleared at once, so the effect plays only on the first visit that sees the quest.
    /// </summary>
    private void UpdateQuestpanelEffects() {
        List<URQuest> allQuests = QuestManager.GetAllQuests();
        for (int i = 0; i < questPanels.Count; i++) {
            QuestPanel panel = questPanels[i];
            if (panel == null) {
                continue;
            }
            URQuest quest = allQuests.Find(q => q.SlotIndex == i);

            // Start new quest effects if needed
            if (quest != null && quest.IsNewQuest) {
                StartCoroutine(QuestIsAvailableAnimation(panel));
                quest.ResetIsNewQuest();
            }
        }
    }

    /// <summary>
    /// Holds isPlayingNewQuestsAnimation true for 0.5 s while the panel's in-effect plays.
    /// </summary>
    private IEnumerator QuestIsAvailableAnimation(QuestPanel panel) {
        isPlayingNewQuestsAnimation = true;
        panel.StartAvailableEffect();
        yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
        isPlayingNewQuestsAnimation = false;
    }

    /// <summary>
    /// In the results flow, back behaves like the next button instead of leaving through the base
    /// navigation.
    /// </summary>
    public override void Back() {
        if (SwitchSceneToMainMenu) {
            OnClickedNextButton();
            return;
        }
        base.Back();
    }
    #endregion
    
    #region Utility
    /// <summary>
    /// Redraws the grand prize, tickets and quest panels from the manager's current state without
    /// starting any animation.
    /// </summary>
    public void RefreshItems(bool needsToPlayEffects = false) {
        UpdateGrandPrizeValues();
        UpdateTicketItems();
        UpdateQuestItems();
    }

    /// <summary>
    /// Plays the replace effect forward, then backward after 0.2 s.
    /// </summary>
    private IEnumerator StartReplaceEffectForQuestPanel(QuestPanel panel) {
        panel.StartReplaceEffect(true);
        yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
        panel.StartReplaceEffect(false);
    }

    /// <summary>
    /// The index is the panel's slot index. Tracking and the reward both happen only if the manager
    /// accepts the claim.
    /// </summary>
    public void OnClickedClaimQuestReward(int index) {
        List<URQuest> questList = QuestManager.GetAllQuests();
        URQuest quest = questList.Find(q => q.SlotIndex == index);
        if (quest == null) {
            return;
        }
        if (QuestManager.TryClaimQuestReward(quest.Identifier)) {
            UREvents.TrackClaimedDailyQuest(quest.Identifier);
            RewardManager.Reward(RewardSource.DailyQuest, new DataReward(quest),ScreenName);
        }
    }
#endregion
    
#region OnClick callbacks
    public void OnClickedReplaceQuest(int index) {
        // When no replacement is left, the panels are redrawn, which turns every replace button
        // off.
        if (!QuestManager.CanReplaceQuest()) {
            RefreshItems();
            return;
        }
        List<URQuest> questList = QuestManager.GetAllQuests();
        URQuest quest = questList.Find(q => q.SlotIndex == index);
        if (quest == null) {
            return;
        }
        // The replacement happens only inside the popup callback. The identifier is copied before
        // TryReplaceQuest, since the slot is looked up again afterwards and the quest found there
        // then gets the effect and the redraw.
        PopupUtil.Show("PopupReplaceQuest", () => {
            string questIdentifier = quest.Identifier;
            bool success = QuestManager.TryReplaceQuest(questIdentifier);
            // Find index after the change, as the index shifts for the effect
            quest = questList.Find(q => q.SlotIndex == index);
            quest.ResetIsNewQuest();
            if (questPanels.IsInRange(quest.SlotIndex)) {
                StartCoroutine(StartReplaceEffectForQuestPanel(questPanels[quest.SlotIndex]));
            }
            UpdateQuestItems();
            if (success) {
                UREvents.TrackReplacedDailyQuest(questIdentifier);
            }
            else {
                Debug.LogError("Quest Manager was unable to replace the quest with identifier : " + questIdentifier);
            }
        });
    }
    public void OnClickedNextButton() {
        // Goes to the main menu unless a special offer view is assigned and no tutorial is active
        // or loaded; only in that case is the offer pushed.
        bool hasSpecialOffer = this.specialofferViewController != null;
        bool hasNoTutorial = !(Tutorial.IsActive || TSSceneManager.HasSceneLoaded("Tutorial"));
        if (!hasSpecialOffer || !hasNoTutorial) {
            // Navigate to main menu
            this.GameController.NavigateToMainMenuFromGame();
            return;
        }
        NavigationController.PushViewController(this.specialofferViewController, true);
        
    }
    public void OnClickedGrandPrizeButton() {
        // Ignores the press when the ticket count is not enough for a grand prize.
        if (!QuestManager.HasEnoughTickets()) {
            return;
        }
        DataDailyQuestGrandPrize claimedGrandPrize = null;
        if (QuestManager.TryClaimGrandPrize(out claimedGrandPrize)) {
            // Because we don't have a dedicated animation for the DQ grandprize, we need to know which one to play for the actual logic behind.
            RewardManager.activeRewardChestType = DataSheet.DailyQuestGrandPrize.GetGrandPrizeChestTypeFromString(claimedGrandPrize.chestType);
            RewardManager.Reward(RewardSource.DailyQuestGrandPrizeChest, claimedGrandPrize.rewardData, ScreenName);
            // Redraws so that the spent tickets, the current chest sprite and the claim button's
            // visibility are updated.
            RefreshItems();
        }
    }
#endregion

#region Inner classes
/// <summary>
/// We use the QuestPanel class for our quest gameobject because its easier to modify with the artists (It's not that dynamic.)
/// </summary>
    [Serializable]
    public class QuestPanel {
        public GameObject questPanelParentObj;
        public GameObject questProgressionParentObj;
        public Text title;
        public Text description;
        public Text reward;
        public Text progressText;
        public Text comebackTomorrowText;
        public Image rewardImage;
        public Image progressbar;
        public Image mainBackground;
        public Image rewardBackground;
        public TSGUI.TSEffectsGroup inEffect;
        public TSGUI.TSEffectsGroup replaceEffect;
        public Button claimButton;
        public Button replaceButton;

        /// <summary>
        /// Filled by the controller through UpdateSpriteImages. Purple is used for a quest that
        /// cannot be claimed, orange for a claimable one.
        /// </summary>
        [HideInInspector]
        public Sprite purpleMainBackground;
        [HideInInspector]
        public Sprite purpleRewardBackground;
        [HideInInspector]
        public Sprite orangeMainBackground;
        [HideInInspector]
        public Sprite orangeRewardBackground;

        public void UpdateSpriteImages(Sprite purpleMainBackground, Sprite purpleRewardBackground, Sprite orangeMainBackground, Sprite orangeRewardBackground) {
            this.purpleMainBackground = purpleMainBackground;
            this.purpleRewardBackground = purpleRewardBackground;
            this.orangeMainBackground = orangeMainBackground;
            this.orangeRewardBackground = orangeRewardBackground;
        }

        public void ResetAvailableEffect() {
            if (inEffect != null) {
                inEffect.ResetTweensManual();
            }
        }

        public void SetProgressionParentObjectActive(bool enabled) {
            if (questProgressionParentObj != null) {
                questProgressionParentObj.SetActive(enabled);
            }
        }
        
        public void StartAvailableEffect() {
            if (inEffect != null) {
                inEffect.Play();
            }
        }

        /// <summary>
        /// Play this replace effect for the specified direction.
        /// </summary>
        /// <param name="forward"></param>
        public void StartReplaceEffect(bool forward) {
            if (replaceEffect != null) {
                replaceEffect.Play(forward);
            }
        }

        /// <summary>
        /// Sets if this panel is interactive. Not all panels are actually an existing quest.
        /// </summary>
        /// <param name="isAvailable"></param>
        public void UpdateAvailability(bool isAvailable) {
            // Hiding the panel and showing the come-back text always go together, and the reverse.
            if (questPanelParentObj != null) {
                questPanelParentObj.SetActive(isAvailable);    
            }
            if (comebackTomorrowText != null) {
                comebackTomorrowText.gameObject.SetActive(!isAvailable);    
            }
        }
        
        /// <summary>
        /// Updates the texts of this panel, mostly used when replacing a quest. 
        /// </summary>
        /// <param name="title"></param>
        /// <param name="description"></param>
        /// <param name="reward"></param>
        public void UpdateTexts(string title, string description, string reward) {
            // A null argument leaves that text as it was.
            if (title != null) {
                this.title.text = title;
            }
            if (description != null) {
                this.description.text = description;
            }
            if (reward != null) {
                this.reward.text = reward;
            }
        }

        /// <summary>
        /// Updates the buttons so the replace button or actual button gets displayed. Sets the correct background according to claimability status.
        /// </summary>
        /// <param name="isClaimable"></param>
        /// <param name="isReplaceable"></param>
        public void UpdateButtonsAndClaimability(bool isClaimable, bool isReplaceable) {
            // Claimable panels get orange backgrounds and the claim button. The replace button
            // shows only when the quest is not claimable and the manager allows a replacement.
            if (mainBackground != null) {
                mainBackground.sprite = isClaimable ? orangeMainBackground : purpleMainBackground;
            }
            if (rewardBackground != null) {
                rewardBackground.sprite = isClaimable ? orangeRewardBackground : purpleRewardBackground;
            }

            if (comebackTomorrowText != null) {
                comebackTomorrowText.gameObject.SetActive(isClaimable);
            }

            if (claimButton != null) {
                claimButton.gameObject.SetActive(isClaimable);
            }
            if (replaceButton != null) {
                replaceButton.gameObject.SetActive(isClaimable ? false : isReplaceable);
            }
        }

        /// <summary>
        /// Updates the progressbar and the text according to values set.
        /// </summary>
        /// <param name="progressPercentage"></param>
        /// <param name="progressValue"></param>
        /// <param name="targetAmount"></param>
        public void UpdateProgressbarAndText(float progressPercentage, float progressValue, int targetAmount) {
            if (progressbar != null) {
                progressbar.fillAmount = progressPercentage;
            }
            if (progressText != null) {
                // RoundToInt rounds to the nearest whole number, so 3.6 of 10 reads "4/10"; a
                // value exactly halfway goes to the even neighbour, so 2.5 reads "2/10".
                progressText.text = Mathf.RoundToInt(progressValue) + "/" + targetAmount;
            }
        }
        
        /// <summary>
        /// Updates progressbar according to the float passed in parameter
        /// </summary>
        /// <param name="fillAmount"></param>
        public void UpdateProgressbar(float fillAmount) {
            if (progressbar != null) {
                progressbar.fillAmount = fillAmount;
            }
        }
        
        /// <summary>
        /// Updates progress text according to the float passed in parameter
        /// </summary>
        /// <param name="progressValue"></param>
        public void UpdateProgressText(float progressValue, int targetAmount) {
            if (progressText != null) {
                progressText.text = Mathf.RoundToInt(progressValue) + "/" + targetAmount;
            }
        }

        /// <summary>
        /// Updates the reward image according to the given parameter.
        /// </summary>
        /// <param name="newRewardImage"></param>
        public void UpdateRewardImage(Sprite newRewardImage) {
            if (rewardImage != null) {
                rewardImage.sprite = newRewardImage;
            }
        }
    }

/// <summary>
/// Tickets in the tickets row
/// </summary>
    [Serializable]
    public class TicketItem {
        public TSGUI.TSEffectsGroup ticketEffect;
        public TSGUI.TSEffectsGroup earnedEffect;
        public TSEffectsGroupCollection statusEffects;
        public Image ticketImage;
        public Image currentDayImage;
        public Image statusImage;
        public Text dateText;
        public Text todayText;
        [HideInInspector]
        public Sprite ticketSprite;
        [HideInInspector]
        public Sprite checkSprite;
        [HideInInspector]
        public Sprite thumbsSprite;

        public void UpdateSpriteImages(Sprite ticketSprite, Sprite checkSprite, Sprite thumbsSprite) {
            this.ticketSprite = ticketSprite;
            this.checkSprite = checkSprite;
            this.thumbsSprite = thumbsSprite;
        }
        
        /// <summary>
        /// Starts the completed effect for this ticket.
        /// </summary>
        public void StartCompletedEffect() {
            if (ticketEffect != null) {
                ticketEffect.Play();
            }

            StartStatusEffect();
        }

        public void ResetEarnedEffect() {
            if (earnedEffect != null) {
                earnedEffect.ResetTweensManual();
            }
            //If the ticket is completed, we reset it's status text so it doesn't display as a "checkmark" or "thumbs up" until the effect is started.
            if (statusEffects != null) {
                statusEffects.ResetAllEffects();
            }
            // Kept hidden until StartEarnedEffect shows it again.
            if (ticketImage != null) {
                ticketImage.gameObject.SetActive(false);                
            }
        }

        /// <summary>
        /// Starts the status effect (thumbs up  of checkmark text popup)
        /// </summary>
        public void StartStatusEffect() {
            if (statusEffects != null) {
                statusEffects.PlayAllEffects(true);
            }
        }
        
        /// <summary>
        /// Undoes the hiding done by ResetEarnedEffect, then plays the earned effect.
        /// </summary>
        public void StartEarnedEffect() {
            if (ticketImage != null) {
                ticketImage.gameObject.SetActive(true);
            }
            if (earnedEffect != null) {
                earnedEffect.Play();
            }
        }

        /// <summary>
        /// Updates the values for this ticket item.
        /// </summary>
        /// <param name="hasCompletedTicket"></param>
        /// <param name="isToday"></param>
        /// <param name="timestamp"></param>
        public void UpdateValues(bool hasCompletedTicket, bool isToday, DateTime timestamp) {
            // Only a completed ticket shows the ticket image and status mark. The today text needs
            // both today and completed, while the current-day marker needs only today.
            if (ticketImage != null) {
                ticketImage.gameObject.SetActive(hasCompletedTicket);
            }
            
            bool showTodayTextToday = isToday && hasCompletedTicket;
            if (todayText != null) {
                todayText.gameObject.SetActive(showTodayTextToday);
            }
            
            if (currentDayImage != null) {
                currentDayImage.gameObject.SetActive(isToday);
            }
            if (statusImage != null) {
                statusImage.sprite = isToday ? thumbsSprite : checkSprite;
                statusImage.gameObject.SetActive(hasCompletedTicket);
            }

            bool showDateText = !isToday && hasCompletedTicket;
            bool hasDateText = dateText != null;
            if (hasDateText) {
                dateText.gameObject.SetActive(showDateText);
            }

            if (isToday) {
                // We don't need to update the text if we already know it's today's text
                return;
            }
            
            string monthLocalization = GetMonthLocalizationFromTimestamp(timestamp);
            if (hasDateText) {
                // A timestamp on day 7 of month 3 reads as the month-3 translation, a space, then
                // "7".
                dateText.text = monthLocalization + " " + timestamp.Day;
            }
        }

        private string GetMonthLocalizationFromTimestamp(DateTime timestamp) {
            // DateTime.Month is always between 1 and 12, so every timestamp maps to one of the
            // twelve translation keys.
            switch (timestamp.Month) {
                case 1: {
                    return TSLocalization.GetTranslation("daily_quest_month_jan");
                }
                case 2: {
                    return TSLocalization.GetTranslation("daily_quest_month_feb");
                }
                case 3: {
                    return TSLocalization.GetTranslation("daily_quest_month_mar");
                }
                case 4: {
                    return TSLocalization.GetTranslation("daily_quest_month_apr");
                }
                case 5: {
                    return TSLocalization.GetTranslation("daily_quest_month_may");
                }
                case 6: {
                    return TSLocalization.GetTranslation("daily_quest_month_jun");
                }
                case 7: {
                    return TSLocalization.GetTranslation("daily_quest_month_jul");    
                }
                case 8: {
                    return TSLocalization.GetTranslation("daily_quest_month_aug");    
                }
                case 9: {
                    return TSLocalization.GetTranslation("daily_quest_month_sep");    
                }
                case 10: {
                    return TSLocalization.GetTranslation("daily_quest_month_oct");    
                }
                case 11: {
                    return TSLocalization.GetTranslation("daily_quest_month_nov");    
                }
                case 12: {
                    return TSLocalization.GetTranslation("daily_quest_month_dec");    
                }
                default:{
                    Debug.LogError("We have no other months :'(");
                    return string.Empty;
                }
            }
        }
    }
    #endregion
}
