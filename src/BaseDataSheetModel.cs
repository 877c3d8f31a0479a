using UnityEngine;

/// <summary>
/// A tuning table asset of DataSheetManager (ScriptableObject). DataSheetModel implements the load,
/// validation and tuning steps that the manager calls on every table.
/// </summary>
public abstract class BaseDataSheetModel : ScriptableObject
{
	public abstract DataSheetType GetDataSheetType();
	public abstract void LoadBaseRawData();
	public abstract void LoadRawData();
	public abstract void ValidateValues();
	public abstract void ParseJson(int recordIndex, string json);
	public abstract DataSheetRecordRaw ParseJsonEditor(string json);
	public abstract void ClearData();
	public abstract void ClearRawData();
}
