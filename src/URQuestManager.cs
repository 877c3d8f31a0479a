/*
 * Keeps up to three active daily quests, a list of recently completed quests on cooldown, and the
 * tickets earned toward a grand prize, all gated by the dailyquest_enabled setting. On a new day,
 * SetNewDayValuesAndRenewQuests resets the daily counters and RenewQuests refills the active list
 * with random datasheet records that pass the filters in GenerateQuest. Gameplay reports events
 * through AddProgressForType, which hands per-quest fractions to AddProgress. Completion events
 * stamp the quest and put it on cooldown, and CanIncrementAmountOfClues adds a ticket while the
 * daily cap allows. LoadSub and SaveSub round-trip the counters, tickets and cooldown quests.
 */
using System.Collections.Generic;
using UnityEngine;

public class URQuestManager : TSQuestManager<URQuest, DataQuest, URQuestManagerSaveData, URQuestSaveData>
{
    #region constants

    /// <summary>
    /// Number of active quest slots; RenewQuests fills up to it and GetEmptySlotIndex only looks at
    /// slots 0 to 2.
    /// </summary>
    private const int max_quests = 3;
    #endregion

    #region private variables

    /// <summary>
    /// UTC ticks of the last RenewQuests call; IsNewQuestDay compares its date with today's.
    /// </summary>
    private long questsRenewedTimestamp;

    /// <summary>
    /// Checked against amount_of_quests_replaced_per_day and reset to 0 on each new day.
    /// </summary>
    private int numberOfQuestsReplacedToday;

    /// <summary>
    /// Checked against max_amount_of_clues_per_day and reset on each new day; the ticket list
    /// itself is not reset by the day change.
    /// </summary>
    private int amountOfTicketsGatheredToday;

    /// <summary>
    /// Earned tickets; outside loading, only TryClaimGrandPrize empties the list, and it clears all
    /// of it.
    /// </summary>
    private List<URTicket> tickets = new List<URTicket>();

    /// <summary>
    /// Completed quests whose identifiers GenerateQuest must not draw again; entries older than
    /// quest_cooldown_in_days are dropped on load.
    /// </summary>
    private List<URQuest> questsOnCooldown = new List<URQuest>();

    /// <summary>
    /// Index passed to the grand prize table, so each successful claim moves on to the next prize.
    /// </summary>
    private int numberOfTimesOpenedGrandPrize;
    #endregion

    #region constructor

    /// <summary>
    /// The seen flag starts true only when the feature is on; LoadSub and a new day overwrite it.
    /// Completion events from the base class are routed to RegisterQuestCompleted.
    /// </summary>
    public URQuestManager() : base()
    {
        if (IsDailyQuestEnabled) {
            HasSeenQuestsForToday = true;
        } else {
            HasSeenQuestsForToday = false;
        }

        OnUserCompletedQuest += RegisterQuestCompleted;
    }

    #endregion

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    private PlayerData PlayerData { get { return GameController.PlayerData; } }

	private GameController GameController
	{
		get
		{
			return Singleton<GameController>.Instance;
		}
	}

    public List<URTicket> Tickets
    {
        get
        {
            return tickets;
        }
    }

    #region public variables

    /// <summary>
    /// Read from the datasheet on every access, so a change to the setting applies without
    /// rebuilding the manager.
    /// </summary>
    public static bool IsDailyQuestEnabled => GameController.DataSheet.Settings.GetBool("dailyquest_enabled");

    public bool HasSeenQuestsForToday { get; set; }

    public bool HasActiveQuests { get { return GetAllQuests().Count > 0; } }

    /// <summary>
    /// True when any active quest still has a progress animation to play or is ready to claim.
    /// </summary>
    public bool HasMadeProgress {
        get {
            if (!IsDailyQuestEnabled) {
                return false;
            }

            if (!HasActiveQuests) return false;
            for (int i = 0;i < quests.Count;i++) {
                if (quests[i].NeedsToDoPreviousVisuals || quests[i].IsClaimable) {
                    return true;
                }
            }

            return false;
        }
    }
    #endregion

    /// <summary>
    /// Setting the timestamp makes IsCompleted true, and the cooldown entry makes GenerateQuest
    /// skip this identifier.
    /// </summary>
    void RegisterQuestCompleted(URQuest quest)
    {
        UREvents.TrackCompletedDailyQuest(quest.Identifier);
        quest.CompletedTimestamp = System.DateTime.UtcNow;
        questsOnCooldown.Add(quest);
    }

    /// <summary>
    /// Looks up the record by the saved identifier and rebuilds the quest from it.
    /// </summary>
    protected override URQuest LoadQuest(URQuestSaveData saveData)
    {
        DataQuest record = DataSheet.QuestModel.GetQuestById(saveData.identifier);

        return new URQuest(record, saveData);
    }

    #region public methods

    /// <summary>
    /// Compares UTC calendar dates only: renewed at 23:50 and checked at 00:10 the next day counts
    /// as a new day. A timestamp of 0 reads as year 1 and so also counts.
    /// </summary>
    public bool IsNewQuestDay()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        System.DateTime renewedTimestamp = new System.DateTime(questsRenewedTimestamp);

        return renewedTimestamp.Date < System.DateTime.UtcNow.Date;
    }

    /// <summary>
    /// clearQuests drops every active quest first so RenewQuests draws a full set; without it only
    /// the missing quests are drawn.
    /// </summary>
    public void SetNewDayValuesAndRenewQuests(bool clearQuests = false)
    {
        if (!IsDailyQuestEnabled) {
            return;
        }

        if (clearQuests)
        {
            quests.Clear();
        }

        numberOfQuestsReplacedToday = 0;
        amountOfTicketsGatheredToday = 0;
        HasSeenQuestsForToday = false;
        RenewQuests();
    }

    /// <summary>
    /// Sets progress back to 0 on active quests of the given type that are not yet completed;
    /// nothing changes in user-created levels.
    /// </summary>
    public void ResetProgressForType(QuestType type)
    {
        if (!IsDailyQuestEnabled) {
            return;
        }

        if (GameController.GameMode == GameMode.UserCreated)
        {
            return;
        }

        List<URQuest> allQuests = GetAllQuests();
        for (int i = 0; i < allQuests.Count; i++)
        {
            URQuest quest = allQuests[i];

            if (quest == null)
            {
                continue;
            }

            if (quest.IsCompleted)
            {
                continue;
            }

            if (quest.QuestType != type)
            {
                continue;
            }

            quest.Progress = 0;
        }
    }

    public void AddProgressForType(QuestType type)
    {
        AddProgressForType(type, 1);
    }

    /// <summary>
    /// Each matching quest receives amount divided by its quantity, so amount 1 on a quantity-5
    /// quest adds 0.2, while instant-completion quests get 1. Quests whose level, character, ride
    /// or world condition does not match the current selection are skipped.
    /// </summary>
    public void AddProgressForType(QuestType type, float amount)
    {
        if (!IsDailyQuestEnabled) {
            return;
        }

        if (GameController.GameMode == GameMode.UserCreated)
        {
            return;
        }

        List<URQuest> allQuests = GetAllQuests();
        for (int i = 0; i < allQuests.Count; i++)
        {
            URQuest quest = allQuests[i];

            if (quest == null)
            {
                continue;
            }

            if (quest.QuestType != type)
            {
                continue;
            }

            if (!MeetsProgressTypeRequirements(quest.QuestType, quest.Quantity))
            {
                continue;
            }

            if (!MeetsProgressConditionIdentifierRequirements(quest.ConditionIdentifier, quest.Quantity))
            {
                continue;
            }

            float progressValue = GetProgressValue(amount, quest.Quantity);

            if (quest.IsCompletedOnInstant)
            {
                progressValue = 1;
            }

            if (GameController.debugMessagesActive)
            {
                Debug.LogFormat("Adding quest progress for type : {0} and progress : {1}", type, amount);
            }

            AddProgress(quest.Identifier, progressValue);
        }
    }

    /// <summary>
    /// Draws until max_quests quests are active, giving up after 20 draws; a draw that finds no
    /// candidate still uses an attempt. The renewal time is stored even when fewer quests could be
    /// added.
    /// </summary>
    public override void RenewQuests()
    {
        if (!IsDailyQuestEnabled) {
            return;
        }

        int maxAttempts = 20;
        int attempt = 0;
        while (quests.Count < max_quests)
        {
            if (attempt >= maxAttempts) break;

            URQuest quest = GenerateQuest();
            attempt++;

            if (quest == null)
            {
                continue;
            }

            AddQuest(quest);
        }

        questsRenewedTimestamp = System.DateTime.UtcNow.Ticks;
    }

    protected override bool TryClaimQuestRewardSub(URQuest quest)
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The daily allowance comes from amount_of_quests_replaced_per_day and the counter resets on a
    /// new day.
    /// </summary>
    public override bool CanReplaceQuest()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        return numberOfQuestsReplacedToday < DataSheet.Settings.GetInt("amount_of_quests_replaced_per_day");
    }

    /// <summary>
    /// Replaces the quest with the given identifier in place, keeping its slot index. Up to 21
    /// draws are tried; if all fail, the old quest is removed with no replacement. In both cases
    /// the attempt counts against the daily limit and the method returns true.
    /// </summary>
    public override bool TryReplaceQuest(string identifier)
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        if (!CanReplaceQuest())
        {
            return false;
        }

        int index = quests.FindIndex(q => q.Identifier == identifier);

        if(index == -1)
        {
            return false;
        }

        URQuest newQuest = GenerateQuest();

        int maxAttempts = 20;
        int attempt = 0;

        while(newQuest == null)
        {
            if (attempt >= maxAttempts) break;

            newQuest = GenerateQuest();
            attempt++;
        }

        numberOfQuestsReplacedToday++;

        if(newQuest == null)
        {
			quests.RemoveAt(index);
            return true;
        }

        // The new quest was built while the old one still held its slot, so its own slot index may
        // not match; it takes over the replaced quest's slot.
        newQuest.SlotIndex = quests[index].SlotIndex;
        this.quests[index] = newQuest;

        return true;
    }

    #endregion

    /// <summary>
    /// Restores the cooldown list, tickets and daily counters from saved data.
    /// </summary>
    protected override void LoadSub(URQuestManagerSaveData saveData)
    {
        LoadQuestsOnCooldown(saveData);

        LoadTickets(saveData);

        this.HasSeenQuestsForToday = saveData.hasSeenNewQuestsForToday;
        this.amountOfTicketsGatheredToday = saveData.amountOfTicketsGatheredToday;
        this.questsRenewedTimestamp = saveData.questsRenewedTimestamp;
        this.numberOfQuestsReplacedToday = saveData.numberOfQuestsReplacedToday;
        this.numberOfTimesOpenedGrandPrize = saveData.numberOfTimesOpenedGrandPrize;
    }

    /// <summary>
    /// A missing ticket list leaves the current tickets untouched; tickets saved with a zero
    /// timestamp are dropped.
    /// </summary>
    private void LoadTickets(URQuestManagerSaveData saveData)
    {
        if (saveData.tickets == null)
        {
            return;
        }

        // We call it each load to avoid duplicates
        Tickets.Clear();

        for (int i = 0; i < saveData.tickets.Count; i++)
        {
            URQuestTicketSaveData ticket = saveData.tickets[i];

            if (ticket.completedTimeStamp == 0)
            {
                continue;
            }

            Tickets.Add(new URTicket() { CompletedTimestamp = ticket.completedTimeStamp, HasShownReceivedEffect = ticket.hasShownReceivedEffect });
        }
    }

    /// <summary>
    /// Rebuilds cooldown quests from save data, keeping only those completed fewer than
    /// quest_cooldown_in_days whole days ago.
    /// </summary>
    private void LoadQuestsOnCooldown(URQuestManagerSaveData saveData)
    {
        if (saveData.questsOnCooldown == null)
        {
            return;
        }

        questsOnCooldown.Clear();
        for (int i = 0; i < saveData.questsOnCooldown.Count; i++)
        {
            URQuestSaveData questSaveData = saveData.questsOnCooldown[i];

            if (questSaveData == null)
            {
                continue;
            }

            if(questSaveData.completedTimestampTicks == 0)
            {
                continue;
            }

            System.DateTime dateTime = new System.DateTime(questSaveData.completedTimestampTicks);

            if(dateTime == default(System.DateTime))
            {
                continue;
            }

            // TimeSpan.Days truncates, so with a 2-day cooldown a quest finished 1 day 23 hours
            // ago stays, and one finished 2 days 1 hour ago is dropped.
            if ((System.DateTime.UtcNow - dateTime).Days < DataSheet.Settings.GetInt("quest_cooldown_in_days"))
            {
                DataQuest record = DataSheet.QuestModel.GetQuestById(questSaveData.identifier);

				if (record != null)
				{
                    // Cooldown entries only need the identifier and completion time, so they are
                    // rebuilt with the record's base quantity and slot 0.
                    URQuest cooldownQuest = new URQuest(record, record.quantity, 0);
                    cooldownQuest.CompletedTimestamp = dateTime;
                    questsOnCooldown.Add(cooldownQuest);
				}
            }
            else
            {
                // Expired entries are also removed from the save data list; i-- makes the next
                // pass check the element that moved into this index.
                saveData.questsOnCooldown.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Writes the counters, tickets and cooldown quests; null cooldown entries are skipped.
    /// </summary>
    protected override URQuestManagerSaveData SaveSub()
    {
        URQuestManagerSaveData saveData = new URQuestManagerSaveData()
        {
            questsRenewedTimestamp = this.questsRenewedTimestamp,
            numberOfQuestsReplacedToday = this.numberOfQuestsReplacedToday,
            amountOfTicketsGatheredToday = this.amountOfTicketsGatheredToday,
            numberOfTimesOpenedGrandPrize = numberOfTimesOpenedGrandPrize,
            hasSeenNewQuestsForToday = this.HasSeenQuestsForToday,
        };

        saveData.tickets = new List<URQuestTicketSaveData>(Tickets.Count);
        for (int i = 0; i < Tickets.Count; i++)
        {
            URTicket ticket = Tickets[i];
            saveData.tickets.Add(new URQuestTicketSaveData(ticket.CompletedTimestamp, ticket.HasShownReceivedEffect));
        }

        saveData.questsOnCooldown = new List<URQuestSaveData>(questsOnCooldown.Count);
        for (int i = 0; i < questsOnCooldown.Count; i++)
        {
            URQuest quest = questsOnCooldown[i];

            if (quest == null)
            {
                continue;
            }

            saveData.questsOnCooldown.Add(quest.Serialize());
        }

        return saveData;
    }

    #region private methods

    /// <summary>
    /// Turns an event amount into a fraction of the quest's target quantity.
    /// </summary>
    private float GetProgressValue(float addedValue, float maxValue)
    {
        return addedValue / maxValue;
    }

    /// <summary>
    /// Needs the required ticket count and a prize for the current claim count. On success the
    /// whole ticket list is cleared, including tickets beyond the required amount, and the claim
    /// count advances. When no prize is found, the tickets and the count stay as they were.
    /// </summary>
    public bool TryClaimGrandPrize(out DataDailyQuestGrandPrize grandPrize)
    {
        if (!IsDailyQuestEnabled) {
            grandPrize = null;
            return false;
        }

        if(!HasEnoughClues())
        {
            grandPrize = null;
            return false;
        }

        grandPrize = GetCurrentGrandPrize();

        if(grandPrize != null)
        {
            numberOfTimesOpenedGrandPrize++;

            Tickets.Clear();

            return true;
        }

        return false;
    }

    public DataDailyQuestGrandPrize GetCurrentGrandPrize()
    {
        return DataSheet.DailyQuestGrandPrize.GetGrandPrize(numberOfTimesOpenedGrandPrize);
    }

    /// <summary>
    /// Starts from every datasheet record, removes those that fail any filter, and picks one of the
    /// rest uniformly with Random.Range, whose int upper bound is exclusive. Returns null when no
    /// record is left.
    /// </summary>
    protected override URQuest GenerateQuest()
    {
        List<DataQuest> availableQuests = new List<DataQuest>(DataSheet.QuestModel.data.Count);
        availableQuests.AddRange(DataSheet.QuestModel.data);

        // Every draw, the first one with no active quest too, filters the records.
        {
            // i-- after each RemoveAt makes the next pass check the element that shifted into this
            // position.
            for (int i = 0;i < availableQuests.Count;i++)
            {
                DataQuest quest = availableQuests[i];

                if (HasActiveQuest(quest.identifier))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }

                if (!HasRequiredLevel(quest.requiredRank))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }

                if (QuestIsOnCooldown(quest.identifier))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }

                // If we have active questions of this type which are already at the amount we're allowed, try again
                if (!HasValidAmountOfTypesActive(quest.type))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }

                // Duration limits count active quests: at most 3 short, 2 medium and 1 long.
                if (!HasValidDurationsActive(quest.duration))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }

                if (!IsQuestEligible(quest))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }

                if (!QuestConditionIsDoable(quest.conditionIdentifier))
                {
                    availableQuests.RemoveAt(i--);
                    continue;
                }
            }
        }

        if(availableQuests.Count == 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, availableQuests.Count);

        DataQuest randomQuest = availableQuests[index];

        return CreateQuestFromRecord(randomQuest);
    }

    /// <summary>
    /// Adds tickets stamped with the current UTC time without touching the daily counter.
    /// </summary>
    internal void AddTicketsCheat(int amountOfTickets)
    {
        for (int i = 0; i < amountOfTickets; i++){
            Tickets.Add(new URTicket() { CompletedTimestamp = System.DateTime.UtcNow.Ticks });
        }
    }

    /// <summary>
    /// Adds the record QuestModel returns for the type without the GenerateQuest filters; when all
    /// slots are full, every active quest is cleared first.
    /// </summary>
    internal void AddQuest(QuestType type)
    {
        DataQuest record = DataSheet.QuestModel.GetQuestByType(type);

        if (record == null)
        {
            return;
        }

        if(quests.Count >= max_quests)
        {
            quests.Clear();
        }

        quests.Add(CreateQuestFromRecord(record));
    }

    /// <summary>
    /// Relative locked level quests turn their quantity into a level index: with last unlocked
    /// level 7 and record quantity 2 the quest asks for level 9, which
    /// MeetsProgressTypeRequirements later compares with the selected level.
    /// </summary>
    private URQuest CreateQuestFromRecord(DataQuest record)
    {
        int quantity = record.quantity;

        if (record.type == QuestType.RELATIVE_LOCKED_LEVEL)
        {
            quantity = PlayerData.LevelScores.GetLastUnlockedLevelBasedOnPlayerLevelAndScores() + quantity;
        }

        int slotIndex = GetEmptySlotIndex();

        return new URQuest(record, quantity, slotIndex);
    }

    /// <summary>
    /// Returns the lowest slot from 0 to 2 that no active quest uses, or -1 when all are taken.
    /// </summary>
    private int GetEmptySlotIndex()
    {
        List<URQuest> quests = GetAllQuests();
        for (int i = 0; i < max_quests; i++)
        {
            URQuest quest = quests.Find(q => q.SlotIndex == i);

            if(quest == null)
            {
                return i;
            }
        }

        return -1;
    }

    private bool HasRequiredLevel(int requiredLevel)
    {
        return PlayerData.Experience.PlayerLevel >= requiredLevel;
    }

    private bool QuestIsOnCooldown(string identifier)
    {
        for (int i = 0; i < questsOnCooldown.Count; i++)
        {
            URQuest quest = questsOnCooldown[i];

            if(quest == null)
            {
                continue;
            }
            if(quest.Identifier == identifier)
            {
                return true;
            }
        }

        return false;
    }

    private bool HasActiveQuest(string identifier)
    {
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].Identifier.Equals(identifier))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A type is allowed while fewer than max_questtypes_amount active quests share it.
    /// </summary>
    private bool HasValidAmountOfTypesActive(QuestType type)
    {
        int amountOfAllowedQuestsOfSameType = DataSheet.Settings.GetInt("max_questtypes_amount");
        int amountOfQuestsOfType = 0;
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].QuestType == type)
            {
                amountOfQuestsOfType++;
            }
        }

        return amountOfQuestsOfType < amountOfAllowedQuestsOfSameType;
    }

    /// <summary>
    /// Durations outside the three cases fall back to a limit of 1.
    /// </summary>
    private bool HasValidDurationsActive(QuestDuration duration)
    {
        int maxAmount = 1;

        switch (duration)
        {
            case QuestDuration.SHORT:
                maxAmount = 3;
                break;
            case QuestDuration.MEDIUM:
                maxAmount = 2;
                break;
            case QuestDuration.LONG:
                maxAmount = 1;
                break;
        }

        int amount = 0;
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].QuestDuration == duration)
            {
                amount++;
            }
        }

        if (amount >= maxAmount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A missing condition is always doable. Character and ride conditions need the unlock, and
    /// worlds 2 and 3 need the world unlocked. Any other identifier makes the record undrawable.
    /// </summary>
    private bool QuestConditionIsDoable(string conditionIdentifier)
    {
        if (string.IsNullOrEmpty(conditionIdentifier))
        {
            return true;
        }

        if (IdentifierUtil.IsCharacterId(conditionIdentifier))
        {
            return PlayerData.CharacterUnlocks.HasUnlocked(conditionIdentifier);
        }

        else if (IdentifierUtil.IsRideId(conditionIdentifier))
        {
            return PlayerData.RideUnlocks.HasUnlocked(conditionIdentifier);
        }

        switch (conditionIdentifier)
        {
            case "WORLD_1":
                // The first world is open from the start.
                return true;
            case "WORLD_2":
                return PlayerData.WorldmapUnlocks.HasUnlockedWorld(2);
            case "WORLD_3":
                return PlayerData.WorldmapUnlocks.HasUnlockedWorld(3);
            default:
                return false;
        }
    }

    /// <summary>
    /// Skips records whose target would reach past what the game offers: at player level 18 with
    /// quantity 3 and maximum level 20, 21 is not below 20, so the rank quest is not drawn.
    /// Target-level quests need all levels unlocked.
    /// </summary>
    private bool IsQuestEligible(DataQuest quest)
    {
        switch(quest.type)
        {
            case QuestType.RANK:
                return PlayerData.Experience.PlayerLevel + quest.quantity < DataSheet.UserLevels.MaximumLevel;
            case QuestType.STARS:
                return PlayerData.LevelScores.GetTotalLevelStars() + quest.quantity < DataSheet.Levels.GetTotalStars();
            case QuestType.BRONZESTARS:
                return PlayerData.LevelScores.GetTotalBronzeStars() + quest.quantity < DataSheet.Levels.LevelCount;
            case QuestType.SILVERSTARS:
                return PlayerData.LevelScores.GetTotalSilverStars() + quest.quantity < DataSheet.Levels.LevelCount;
            case QuestType.GOLDSTARS:
                return PlayerData.LevelScores.GetTotalGoldStars() + quest.quantity < DataSheet.Levels.LevelCount;
            case QuestType.TARGETLEVEL:
                return PlayerData.LevelScores.HasUnlockedAllLevels();
            case QuestType.RELATIVE_LOCKED_LEVEL:
                return PlayerData.LevelScores.GetLastUnlockedLevelBasedOnPlayerLevelAndScores() + quest.quantity < DataSheet.Levels.LevelCount;
            case QuestType.RIDE:
                return true;
            case QuestType.CHARACTER:
                return true;
            case QuestType.WORLDLEVEL:
                return true;
        }

        return true;
    }

    /// <summary>
    /// Level-based quests only count progress when the selected level index equals the quest's
    /// quantity, which holds the target level.
    /// </summary>
    private bool MeetsProgressTypeRequirements(QuestType type, int quantityValue)
    {
        switch (type)
        {
            case QuestType.RELATIVE_LOCKED_LEVEL:
            case QuestType.TARGETLEVEL:
                return PlayerData.selectedLevelIndex == quantityValue;
        }

        return true;
    }

    /// <summary>
    /// Character and ride conditions need that skin selected, and world conditions need that world
    /// selected in normal mode. Unrecognised identifiers block progress.
    /// </summary>
    private bool MeetsProgressConditionIdentifierRequirements(string conditionIdentifier, int quantity)
    {
        if (string.IsNullOrEmpty(conditionIdentifier))
        {
            return true;
        }

        if (IdentifierUtil.IsCharacterId(conditionIdentifier))
        {
            return PlayerData.CharacterSkinSelections.HasSelectedIdentifier(conditionIdentifier);
        }
        else if (IdentifierUtil.IsRideId(conditionIdentifier))
        {
            return PlayerData.RideSkinSelections.HasSelectedIdentifier(conditionIdentifier);
        }

        switch(conditionIdentifier)
        {
            case "WORLD_1":
                return PlayerData.SelectedWorldIndex == 1 && GameController.GameMode == GameMode.Normal;
            case "WORLD_2":
                return PlayerData.SelectedWorldIndex == 2 && GameController.GameMode == GameMode.Normal;
            case "WORLD_3":
                return PlayerData.SelectedWorldIndex == 3 && GameController.GameMode == GameMode.Normal;
        }

        return false;
    }

    /// <summary>
    /// When the daily cap allows, this also counts the clue and adds a ticket, so each call that
    /// returns true grants one ticket.
    /// </summary>
    protected override bool CanIncrementAmountOfClues()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        bool allowed = IsAllowedToEarnTicketsToday();
        if (allowed)
        {
            amountOfTicketsGatheredToday++;
            Tickets.Add(new URTicket() { CompletedTimestamp = System.DateTime.UtcNow.Ticks });
        }

        return allowed;
    }

    public bool IsAllowedToEarnTicketsToday()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        return amountOfTicketsGatheredToday < DataSheet.Settings.GetInt("max_amount_of_clues_per_day");
    }

    /// <summary>
    /// Any active quest with a completion timestamp counts as unclaimed.
    /// </summary>
    public bool HasUnclaimedQuests()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].IsCompleted)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasEnoughTickets()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        return HasEnoughClues();
    }

    /// <summary>
    /// Compares the whole ticket list, not just today's tickets, with
    /// amount_of_clues_required_for_grand_prize.
    /// </summary>
    protected override bool HasEnoughClues()
    {
        if (!IsDailyQuestEnabled) {
            return false;
        }

        return Tickets.Count >= DataSheet.Settings.GetInt("amount_of_clues_required_for_grand_prize");
    }

    #endregion
}

/// <summary>
/// Serialized form of the manager's counters, tickets and cooldown quests; hasSeenNewQuestsForToday
/// maps to HasSeenQuestsForToday.
/// </summary>
[System.Serializable]
public sealed class URQuestManagerSaveData : TSQuestManagerSaveData<URQuestSaveData>
{
    public long questsRenewedTimestamp;

    public List<URQuestSaveData> questsOnCooldown;

    public int numberOfQuestsReplacedToday;

    public int amountOfTicketsGatheredToday;

    public bool hasSeenNewQuestsForToday;

    public List<URQuestTicketSaveData> tickets;

    public int numberOfTimesOpenedGrandPrize;
}

/// <summary>
/// quantity defaults to 1 and slotIndex to -1 when the data does not set them.
/// </summary>
[System.Serializable]
public class URQuestSaveData : TSQuestSaveData
{
    public long completedTimestampTicks;

    public float previousVisualProgress;

    public int quantity = 1;

    public int slotIndex = -1;
}

/// <summary>
/// Stored ticket: UTC ticks of the moment it was earned and whether its received effect was shown;
/// entries with 0 ticks are dropped on load.
/// </summary>
[System.Serializable]
public struct URQuestTicketSaveData
{
    public long completedTimeStamp;

    public bool hasShownReceivedEffect;

    public URQuestTicketSaveData(long timeStamp, bool hasShownReceivedEffect)
    {
        this.completedTimeStamp = timeStamp;
        this.hasShownReceivedEffect = hasShownReceivedEffect;
    }
}

[System.Serializable]
public class URTicket
{
    public long CompletedTimestamp;

    public bool HasShownReceivedEffect;
}
