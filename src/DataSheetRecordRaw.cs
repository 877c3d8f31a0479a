/// <summary>
/// Fields every raw row carries: an identifier string and the index tuning matches on.
/// </summary>
[System.Serializable]
public abstract class DataSheetRecordRaw
{
	public string identifier;
	public int index;
}
