// The TS quest framework (in-house): the saved state of a quest manager, its active quests, which a game's
// manager save data extends with its own fields.
using System.Collections.Generic;

[System.Serializable]
public class TSQuestManagerSaveData<T> where T : TSQuestSaveData
{
    public List<T> quests = new List<T>();
}
