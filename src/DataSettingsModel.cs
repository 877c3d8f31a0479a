using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings table of the parsed data sheet (ParsedDataSheet.Settings): values by key, as text.
/// A missing key reads as empty, 0 or false (or the given default) and logs a warning.
/// </summary>
[System.Serializable]
public class DataSettingsModel
{
	public List<DataSetting> data = new List<DataSetting>();

	public DataSettingsModel(List<DataSetting> data)
	{
		this.data = data ?? new List<DataSetting>();
	}

	/// <summary>
	/// The trimmed parts of a comma-separated value; null for a null or empty value.
	/// </summary>
	public static string[] SeparateStringByComma(string value)
	{
		if (string.IsNullOrEmpty(value)) { return null; }
		return value.DatasheetSplit();
	}

	private bool TryGet(string key, out string value)
	{
		DataSetting setting = data.Find(s => s != null && s.key == key);
		value = setting != null ? setting.value : null;
		if (setting == null) { Debug.LogWarning("Datasheet setting not found: " + key); }
		return setting != null;
	}

	public string Get(string key)
	{
		string value;
		return TryGet(key, out value) ? value : string.Empty;
	}

	public bool GetBool(string key, bool defaultValue = false)
	{
		string value;
		return TryGet(key, out value) ? value.ConvertToBool() : defaultValue;
	}

	public bool TryGetInt(string key, out int result)
	{
		string value;
		result = 0;
		return TryGet(key, out value) && int.TryParse(value, out result);
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		int result;
		return TryGetInt(key, out result) ? result : defaultValue;
	}

	/// <summary>
	/// The number at position index of a comma-separated setting, counting round past the end
	/// ("6,5" at index 2 gives 6); -1 when the setting is empty.
	/// </summary>
	public int GetNumberInCommaSeparatedString(string key, int index)
	{
		string[] values = SeparateStringByComma(Get(key));
		if (values == null) { return -1; }
		int result;
		return int.TryParse(values[System.Math.Abs(index) % values.Length], out result) ? result : -1;
	}

	/// <summary>
	/// The pack promoted once the limited-time offers are over, by the player's chosen sex.
	/// </summary>
	public int GetFallbackPackPromotion()
	{
		bool male = GameController.PlayerData != null && GameController.PlayerData.CharacterSkinSelections.GetSelectedSex() == Sex.Male;
		return GetInt(male ? Constants.C_LIMITED_TIME_OFFER_IS_OVER_BOYS : Constants.C_LIMITED_TIME_OFFER_IS_OVER_GIRLS, -1);
	}

	/// <summary>
	/// Star time limits in seconds for user-created levels (setting "ucl_star_requirements").
	/// </summary>
	public long[] GetUCLStarRequirements()
	{
		string[] values = SeparateStringByComma(Get("ucl_star_requirements")) ?? new string[0];
		long[] result = new long[values.Length];
		for (int i = 0; i < values.Length; i++) { long.TryParse(values[i], out result[i]); }
		return result;
	}
}
