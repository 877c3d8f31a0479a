/*
 * Generic base for one datasheet: T1 is the parsed record, T2 the serialized raw row and T3 the
 * identifier enum. LoadBaseRawData turns the serialized rows into records keyed by their
 * identifier's integer value, and LoadRawData then parses each record. The dictionary stays null
 * until LoadBaseRawData runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class DataSheetModel<T1, T2, T3> : BaseDataSheetModel where T1 : DataSheetRecord<T2, T3> where T2 : DataSheetRecordRaw where T3 : struct, IConvertible
{
	[SerializeField]
	private List<T2> dataSheetRecordsRaw = new List<T2>();

	protected Dictionary<int, T1> dataSheetRecords;

	protected abstract int IdentifierToInt(T3 identifier);
	public abstract T1 CreateDataSheetRecordInstance(T2 modelDataRaw);

	public override void LoadBaseRawData()
	{
		dataSheetRecords = new Dictionary<int, T1>(dataSheetRecordsRaw.Count);
		foreach (T2 recordRaw in dataSheetRecordsRaw)
		{
			var record = CreateDataSheetRecordInstance(recordRaw);
			// Dictionary.Add throws ArgumentException when two rows parse to the same identifier
			// value.
			dataSheetRecords.Add(IdentifierToInt(record.identifier), record);

		}
	}

	public override void LoadRawData()
	{
		// Run only after every model has finished LoadBaseRawData, since parsing can look up
		// records of other sheets.
		foreach (var record in dataSheetRecords.Values)
		{
			record.ParseDataRaw();
		}
	}

    public override void ValidateValues() 
    {
        bool validationSuccessful = true;
        string faultyRecords = string.Empty;
        foreach (var record in dataSheetRecords.Values)
        {
            // Catching per record keeps one throwing record from stopping validation of the rest.
            try
            {
                var valid = record.ValidateData();
                if (!valid)
                {
                    validationSuccessful = false;
                    faultyRecords += record.identifier + ", ";
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Exception at record {0}, error: {1}", record.identifier, e.Message);
                validationSuccessful = false;
                faultyRecords += record.identifier + ", ";
            }
        }

        if (!validationSuccessful) 
        {
            Debug.LogErrorFormat("Datasheet {0} has invalid values for records {1}", this.name, faultyRecords);
        }
    }

	#region Public Methods
	public int RecordCount()
	{
		return dataSheetRecords.Count;
	}

	#region GetDataSheetRecord
	public T1 GetDataSheetRecord(string unparsedIdentifier)
	{
		T3 identifier = unparsedIdentifier.ParseIdentifierEnum<T3>();
		return GetDataSheetRecord(identifier);
	}

	public T1 GetDataSheetRecord(T3 identifier)
	{
		// Throws KeyNotFoundException when no record has this identifier; TryGetDataSheetRecord
		// suits optional references.
		return dataSheetRecords[IdentifierToInt(identifier)];
	}
	#endregion

	#region TryGetDataSheetRecord
	public bool TryGetDataSheetRecord(string unparsedIdentifier, out T1 record)
	{
		T3 identifier;
		// An identifier string that does not parse gives false and a null record.
		if (!unparsedIdentifier.TryParseIdentifierEnum<T3>(out identifier))
		{
			record = null;
			return false;
		}

		return TryGetDataSheetRecord(identifier, out record);
	}

	public bool TryGetDataSheetRecord(T3 identifier, out T1 record)
	{
		// The enum's default value counts as "no reference" and gives false, and so does any other
		// identifier with no record.
		if (IdentifierToInt(identifier) == IdentifierToInt(default(T3)))
		{
			record = null;
			return false;
		}

		return dataSheetRecords.TryGetValue(IdentifierToInt(identifier), out record);
	}
	#endregion

	public override void ParseJson(int recordIndex, string json)
	{
		
		// Matches the raw row's index field, not its position in the list.
		int index = dataSheetRecordsRaw.FindIndex(r => r.index == recordIndex);

		if (index == -1)
		{
			// Tuning only updates rows that already exist; a new row has no record to update.
			Debug.LogWarning("Trying to add a record through tuning is not allowed");
			return;
		}
		else
		{
			var updatedRecordRaw = dataSheetRecordsRaw[index];
			// Overwrites only the fields present in the JSON. The record is then found by the
			// identifier as it stands after the overwrite and is re-parsed from this row.
			JsonUtility.FromJsonOverwrite(json, updatedRecordRaw);
			T3 enumIdentifier = updatedRecordRaw.identifier.ParseIdentifierEnum<T3>();
			T1 existingRecord = GetDataSheetRecord(enumIdentifier);
			existingRecord.ParseDataRaw(updatedRecordRaw);
		}
	}

	public override DataSheetRecordRaw ParseJsonEditor(string json)
	{
		// Builds a fresh raw row and either replaces the row with the same identifier string or
		// appends it. Records are not rebuilt until LoadBaseRawData runs again.
		var updatedRecordRaw = JsonUtility.FromJson<T2>(json);

		int index = dataSheetRecordsRaw.FindIndex(r => r.identifier == updatedRecordRaw.identifier);

		if (index >= 0)
		{
			dataSheetRecordsRaw[index] = updatedRecordRaw;
		}
		else
		{
			dataSheetRecordsRaw.Add(updatedRecordRaw);
		}

		return updatedRecordRaw;
	}

	public override void ClearRawData()
	{
		dataSheetRecordsRaw.Clear();
	}

	public override void ClearData()
	{
		dataSheetRecords.Clear();
	}
	#endregion

}
