/*
 * Base for parsed records: keeps the raw row and parses its identifier once in the constructor.
 * ParseDataRaw(T1) swaps the row and re-parses but keeps that identifier.
 */
using System;

[System.Serializable]
public abstract class DataSheetRecord<T1, T2> where T1 : DataSheetRecordRaw where T2 : struct, IConvertible
{
	protected T1 recordRaw { get; private set; }
	public readonly T2 identifier;

	public DataSheetRecord(T1 recordRaw)
	{
		this.recordRaw = recordRaw;
		this.identifier = recordRaw.identifier.ParseIdentifierEnum<T2>();
	}

	public abstract void ParseDataRaw();

	public void ParseDataRaw(T1 recordRaw)
	{
		this.recordRaw = recordRaw;
		ParseDataRaw();
	}

	public virtual bool ValidateData()
	{
		return true;
	}
}
