/*
 * Wraps one daily quest datasheet record with per-player state: the target quantity, the slot it
 * occupies, the completion time and the progress shown last time. Type, duration, condition and
 * reward are read straight from the record. The second constructor and SaveSub round-trip
 * quantity, completion ticks, previous visual progress and slot index. Description text comes from
 * a localized format keyed by the record's type string, filled with the quantity and, for some
 * types, a ride or character name or a world number.
 */
using UnityEngine;

public class URQuest : TSQuest<DataQuest, URQuestSaveData>
{
    #region protected variables

    private string titleTranslationKey = string.Empty;
    private string descTranslationKey = string.Empty;

    #endregion

    #region public variables
    /// <summary>
    /// A default value (ticks 0) means not completed; IsCompleted depends on this, and saved ticks
    /// of 0 reload as not completed.
    /// </summary>
    public System.DateTime CompletedTimestamp { get; set; }

    /// <summary>
    /// Position among the active quest slots; -1 is the save-data default when none was written.
    /// </summary>
    public int SlotIndex { get;  set; }

    public int Quantity { get; private set; }

    /// <summary>
    /// Progress at the moment the UI last animated; it lags Progress until
    /// UpdatePreviousVisualProgress copies it over, so 0.2 here against a Progress of 0.6 makes
    /// NeedsToDoPreviousVisuals true.
    /// </summary>
    public float PreviousVisualProgress { get; private set; }

    /// <summary>
    /// Set to true only by the first constructor; the save data does not hold it, so a reloaded
    /// quest starts as not new.
    /// </summary>
    public bool IsNewQuest { get; private set; }

    public override string Identifier { get { return datasheetRecord.identifier; } }

    public QuestDuration QuestDuration { get { return datasheetRecord.duration; } }

    public QuestType QuestType { get { return datasheetRecord.type; } }

    public string ConditionIdentifier { get { return datasheetRecord.conditionIdentifier; } }

    public QuestRewardType RewardType { get { return datasheetRecord.rewardType; } }

    public int RewardQuantity { get { return datasheetRecord.rewardQuantity; } }

    public bool IsCompleted { get { return CompletedTimestamp != default(System.DateTime); } }

    /// <summary>
    /// Instant-completion types never show a bar, and neither does a quest with a quantity of 1.
    /// </summary>
    public bool NeedsToShowProgressbar { get { return !IsCompletedOnInstant && Quantity != 1; } }

    public bool IsCompletedOnInstant { get { return QuestType == QuestType.RELATIVE_LOCKED_LEVEL || QuestType == QuestType.TARGETLEVEL; } }

    /// <summary>
    /// Progress is a fraction of Quantity, so 1 means the target was reached.
    /// </summary>
    public bool IsClaimable { get { return Progress >= 1; } }

    // This property checks if we need to do moving progressbar or similar visuals
    public bool NeedsToDoPreviousVisuals { get { return Progress != PreviousVisualProgress && PreviousVisualProgress < 1 && !IsCompletedOnInstant; } }

    /// <summary>
    /// Converts the 0–1 progress back into quest units: quantity 5 at progress 0.4 gives 2.
    /// </summary>
    public float ProgressValue { get { return Quantity * Progress; } }

    public float PreviousProgressValue { get { return Quantity * PreviousVisualProgress; } }

    #endregion

    #region constructor
    /// <summary>
    /// Creates a fresh quest with zero progress and no completion time.
    /// </summary>
    public URQuest(DataQuest record, int quantity, int slotIndex) : base(record, 0)
    {
        this.CompletedTimestamp = default(System.DateTime);
        this.Quantity = quantity;
        this.SlotIndex = slotIndex;
        this.PreviousVisualProgress = 0;
        this.IsNewQuest = true;

        SetTranslationKeys(record.typeString);
    }

    /// <summary>
    /// Restores a quest from save data; progress goes to the base class and IsNewQuest keeps its
    /// default of false.
    /// </summary>
    public URQuest(DataQuest record, URQuestSaveData saveData) : base(record, saveData.progress)
    {
        this.CompletedTimestamp = new System.DateTime(saveData.completedTimestampTicks);
        this.Quantity = saveData.quantity;
        this.PreviousVisualProgress = saveData.previousVisualProgress;
        this.SlotIndex = saveData.slotIndex;

        SetTranslationKeys(record.typeString);
    }

    /// <summary>
    /// Keys follow the pattern DQ_&lt;type&gt;_title and DQ_&lt;type&gt;_desc, so a typeString of
    /// RIDE gives DQ_RIDE_title.
    /// </summary>
    private void SetTranslationKeys(string typeString)
    {
        titleTranslationKey = "DQ_" + typeString + "_title";
        descTranslationKey = "DQ_" + typeString + "_desc";
    }
    #endregion

    /// <summary>
    /// Writes only the fields this subclass owns; IsNewQuest is not among them.
    /// </summary>
    public override URQuestSaveData SaveSub()
    {
        URQuestSaveData saveData = new URQuestSaveData();
        saveData.quantity = this.Quantity;
        saveData.completedTimestampTicks = this.CompletedTimestamp.Ticks;
        saveData.previousVisualProgress = this.PreviousVisualProgress;
        saveData.slotIndex = this.SlotIndex;

        return saveData;
    }

    /// <summary>
    /// Call once the progress animation has played so the next comparison starts from the current
    /// value.
    /// </summary>
    public void UpdatePreviousVisualProgress()
    {
        this.PreviousVisualProgress = this.Progress;
    }

    public void ResetIsNewQuest()
    {
        IsNewQuest = false;
    }

    #region public methods

    public string GetTitle()
    {
        return TSLocalization.GetTranslation(titleTranslationKey, true);
    }

    /// <summary>
    /// The localized format takes the quantity as {0}; ride, character and world-level types also
    /// fill {1} with a localized name or a world number.
    /// </summary>
    public string GetDescription()
    {
        switch (QuestType)
        {
            case QuestType.RIDE:
                return string.Format(TSLocalization.GetTranslation(descTranslationKey, true), Quantity, GetLocalizedRideOrCharacterFromConditionIdentifier());
            case QuestType.CHARACTER:
                return string.Format(TSLocalization.GetTranslation(descTranslationKey, true), Quantity, GetLocalizedRideOrCharacterFromConditionIdentifier());
            case QuestType.WORLDLEVEL:
                return string.Format(TSLocalization.GetTranslation(descTranslationKey, true), Quantity, GetWorldIdFromConditionIdentifier());
            default:
                return string.Format(TSLocalization.GetTranslation(descTranslationKey, true), Quantity);
        }
    }

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    /// <summary>
    /// Returns an empty string and logs an error when the condition identifier is neither a ride
    /// nor a character id.
    /// </summary>
    private string GetLocalizedRideOrCharacterFromConditionIdentifier()
    {
        string result = string.Empty;

        if (IdentifierUtil.IsRideId(ConditionIdentifier))
        {
            result = DataSheet.Rides.GetLocalizedNameForRide(ConditionIdentifier);
        }
        else if (IdentifierUtil.IsCharacterId(ConditionIdentifier))
        {
            result = DataSheet.Characters.GetLocalizedNameForCharacter(ConditionIdentifier);
        }
        else
        {
            Debug.LogErrorFormat("Condition identifier {0} for quest {1} is not a character or ride id!", ConditionIdentifier, Identifier);
        }

        return result;
    }

    /// <summary>
    /// Maps WORLD_1 to WORLD_3 onto 1 to 3; any other value, null included, gives 0.
    /// </summary>
    public static int GetWorldIdFromConditionIdentifier(string conditionIdentifier)
    {
        switch (conditionIdentifier)
        {
            case ("WORLD_1"):
                return 1;
            case ("WORLD_2"):
                return 2;
            case ("WORLD_3"):
                return 3;
            default:
                return 0;
        }
    }

    private int GetWorldIdFromConditionIdentifier()
    {
        return GetWorldIdFromConditionIdentifier(ConditionIdentifier);
    }



    #endregion
}
