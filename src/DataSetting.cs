/*
 * Copies a raw sheet setting's key and value into a serializable pair.
 */
using System;
using RawDataSheet;

[System.Serializable]
public class DataSetting
{
	public string key;
	public string value;

	public DataSetting(RawDataSetting data)
	{
		key = data.key;
		value = data.value;
	}
}
