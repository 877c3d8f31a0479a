// The TS quest framework (in-house): the saved state of one quest, which a game's quest save data extends.
[System.Serializable]
public class TSQuestSaveData
{
    public string identifier = string.Empty;
    public float progress;
}
