// The TS quest framework (in-house): one quest made from a data record. Progress runs from 0 to 1 (1 is done).
// Serialize stores the identifier and progress in the save data that the game's SaveSub fills with its own fields.
public abstract class TSQuest<TData, TSave> where TSave : TSQuestSaveData
{
    protected readonly TData datasheetRecord;

    protected TSQuest(TData record, float progress)
    {
        datasheetRecord = record;
        Progress = progress;
    }

    public abstract string Identifier { get; }

    public float Progress { get; set; }

    public abstract TSave SaveSub();

    public TSave Serialize()
    {
        TSave saveData = SaveSub();
        saveData.identifier = Identifier;
        saveData.progress = Progress;
        return saveData;
    }
}
