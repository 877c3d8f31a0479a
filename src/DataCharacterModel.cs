using System.Collections.Generic;

/// <summary>
/// The characters table of the parsed data sheet (ParsedDataSheet.Characters).
/// </summary>
[System.Serializable]
public class DataCharacterModel : DataSelectableModel<DataCharacter>
{
	public DataCharacterModel(List<DataCharacter> data) : base(data) { }

	public List<DataCharacter> AvailableCharacters { get { return data; } }

	public DataCharacter GetCharacterByIdentifier(string identifier)
	{
		return Get(identifier);
	}

	public bool TryGetCharacter(string identifier, out DataCharacter character)
	{
		character = Get(identifier);
		return character != null;
	}

	public bool HasCharacter(string identifier)
	{
		return Get(identifier) != null;
	}

	public string GetLocalizedNameForCharacter(string identifier)
	{
		return GetLocalizedName(identifier);
	}

	public string GetNextLockedCharacterIdentifierForChest()
	{
		return GetNextLocked(PlayerData.CharacterUnlocks.HasUnlocked);
	}

	/// <summary>
	/// True when the character's current balance, boost and special levels (owned or starting) add up
	/// to at least the level's recommended character stats.
	/// </summary>
	public bool CheckRecommendedStats(string identifier, int levelIndex)
	{
		if (Get(identifier) == null) { return false; }
		var unlocks = PlayerData.CharacterUnlocks;
		int total = unlocks.GetBalanceRecord(identifier).upgradeLevel + unlocks.GetBoostRecord(identifier).upgradeLevel + unlocks.GetSpecialRecord(identifier).upgradeLevel;
		return total >= GameController.DataSheet.Levels.GetRecommendedCharacterStats(levelIndex);
	}
}
