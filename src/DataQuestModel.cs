using System;
using System.Collections.Generic;
 
[Serializable]
public class DataQuestModel
{
    public List<DataQuest> data = new List<DataQuest>();

    public DataQuestModel() { }

    public DataQuestModel(List<DataQuest> data)
    {
        this.data = data;
    }

    /// <summary>
    /// returns from the current estate the data with the given id.
    /// </summary>
    public DataQuest GetQuestById(string identifier)
    {
        // Scans in list order, skipping null entries. The first matching id wins, and null means
        // not found.
        for (int i = 0; i < data.Count; i++)
        {
            var item = data[i];

            if (item == null)
                continue;

            if (item.identifier == identifier)
                return item;
        }
        return null;
    }

    /// <summary>
    /// returns from the current data the first type.
    /// </summary>
    public DataQuest GetQuestByType(QuestType type)
    {
        // Several quests can share a type; only the first in list order is returned.
        for (int i = 0; i < data.Count; i++)
        {
            var item = data[i];

            if (item == null)
                continue;

            if (item.type == type)
                return item;
        }

        return null;
    }
}
