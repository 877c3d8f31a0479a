namespace RawDataSheet
{
	/// <summary>
	/// Raw row of the settings sheet: a key and its value as text.
	/// </summary>
	[System.Serializable]
	public class RawDataSetting
	{
		public string key;
		public string value;
	}
}
