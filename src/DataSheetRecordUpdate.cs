/// <summary>
/// Immutable tuning update: a raw row's index, its JSON, and which sheet it targets.
/// </summary>
public class DataSheetRecordUpdate
{
	public readonly int recordIndex;
	public readonly string json;
	public readonly DataSheetType dataSheetType;

	public DataSheetRecordUpdate(int recordIndex, string json, DataSheetType modelType)
	{
		this.recordIndex = recordIndex;
		this.json = json;
		dataSheetType = modelType;
    }
}
