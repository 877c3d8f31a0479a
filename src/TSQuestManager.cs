// The TS quest framework (in-house): holds the active quests, adds progress and completes them, claims their
// rewards, replaces them, counts clues for completed quests, and loads/saves through the save-data classes.
// The game's manager draws, loads and saves its own quests through the protected virtuals.
using System;
using System.Collections.Generic;

public abstract class TSQuestManager<TQuest, TData, TSave, TQuestSave>
    where TQuest : TSQuest<TData, TQuestSave>
    where TSave : TSQuestManagerSaveData<TQuestSave>
    where TQuestSave : TSQuestSaveData
{
    // Progress within this of 1 counts as done, so fractions such as 1/7 added seven times complete.
    const float completionTolerance = 0.0001f;

    protected List<TQuest> quests = new List<TQuest>();

    public event Action<TQuest> OnUserCompletedQuest;

    protected TSQuestManager() { }

    /// <summary>
    /// The live list of active quests.
    /// </summary>
    public List<TQuest> GetAllQuests()
    {
        return quests;
    }

    public void AddQuest(TQuest quest)
    {
        if (quest != null)
        {
            quests.Add(quest);
        }
    }

    /// <summary>
    /// Adds to every unfinished active quest with this identifier; one that reaches 1 is completed:
    /// OnUserCompletedQuest is raised and a clue is earned when allowed.
    /// </summary>
    public void AddProgress(string identifier, float amount)
    {
        for (int i = 0; i < quests.Count; i++)
        {
            TQuest quest = quests[i];
            if (quest.Identifier != identifier || quest.Progress >= 1f)
            {
                continue;
            }

            quest.Progress = Math.Max(0f, quest.Progress + amount);
            if (quest.Progress >= 1f - completionTolerance)
            {
                quest.Progress = 1f;
                OnUserCompletedQuest?.Invoke(quest);
                CanIncrementAmountOfClues();
            }
        }
    }

    /// <summary>
    /// A completed quest is claimed once: it leaves the active quests, freeing its place.
    /// </summary>
    public bool TryClaimQuestReward(string identifier)
    {
        TQuest quest = quests.Find(q => q.Identifier == identifier);
        if (quest == null || quest.Progress < 1f || !TryClaimQuestRewardSub(quest))
        {
            return false;
        }

        quests.Remove(quest);
        return true;
    }

    public abstract void RenewQuests();

    public virtual bool CanReplaceQuest()
    {
        return true;
    }

    /// <summary>
    /// Puts a newly drawn quest in the place of the active one with this identifier.
    /// </summary>
    public virtual bool TryReplaceQuest(string identifier)
    {
        int index = quests.FindIndex(q => q.Identifier == identifier);
        if (index == -1 || !CanReplaceQuest())
        {
            return false;
        }

        TQuest newQuest = GenerateQuest();
        if (newQuest == null)
        {
            return false;
        }

        quests[index] = newQuest;
        return true;
    }

    /// <summary>
    /// No save data (a new player) leaves no active quests.
    /// </summary>
    public void Load(TSave saveData)
    {
        quests.Clear();
        if (saveData == null)
        {
            return;
        }

        if (saveData.quests != null)
        {
            foreach (TQuestSave questSaveData in saveData.quests)
            {
                if (questSaveData != null && !string.IsNullOrEmpty(questSaveData.identifier))
                {
                    AddQuest(LoadQuest(questSaveData));
                }
            }
        }

        LoadSub(saveData);
    }

    public TSave Save()
    {
        TSave saveData = SaveSub();
        saveData.quests = quests.ConvertAll(quest => quest.Serialize());
        return saveData;
    }

    protected abstract TQuest GenerateQuest();

    protected abstract TQuest LoadQuest(TQuestSave saveData);

    protected abstract void LoadSub(TSave saveData);

    protected abstract TSave SaveSub();

    protected virtual bool TryClaimQuestRewardSub(TQuest quest)
    {
        return true;
    }

    /// <summary>
    /// Asked each time a quest completes; the game's manager records the clue when it allows one.
    /// </summary>
    protected virtual bool CanIncrementAmountOfClues()
    {
        return true;
    }

    protected virtual bool HasEnoughClues()
    {
        return false;
    }
}
