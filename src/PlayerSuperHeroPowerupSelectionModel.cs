using UnityEngine;


/// <summary>
/// Player superhero powerup selection model.
/// This class is used for for storing if the player has selected the superhero powerup
/// and how many free passes he has.
/// </summary>
[System.Serializable]
public class PlayerSuperHeroPowerupSelectionModel{

	public PlayerSuperHeroPowerupSelectionData playerSuperHeroPowerupSelectionData = new PlayerSuperHeroPowerupSelectionData();


	#region references

	/// <summary>
	/// Gets the player data.
	/// </summary>
	/// <value>The player data.</value>
	PlayerData PlayerData
	{
		get
		{
			return GameController.PlayerData;
		}
	}

	/// <summary>
	/// Gets the data sheet.
	/// </summary>
	/// <value>The data sheet.</value>
	ParsedDataSheet DataSheet
	{
		get
		{
			return GameController.DataSheet;
		}
	}

	#endregion

	/// <summary>
	/// Gets the times selected super hero powerup.
	/// </summary>
	/// <value>The times selected super hero powerup.</value>
	public int TimesSelectedSuperHeroPowerup
	{
		get
		{
			return (int)this.playerSuperHeroPowerupSelectionData.timesSelectedSuperHeroPowerup;
		}
	}

	/// <summary>
	/// Determines whether this instance allow select super hero.
	/// </summary>
	/// <returns><c>true</c> if this instance allow select super hero; otherwise, <c>false</c>.</returns>
	public bool AllowSelectSuperHero()
	{
		// The free power-up is locked once the count reaches the configured limit. With a limit of
		// 3, counts 0 to 2 allow it and 3 or more do not.
		if ((int)this.playerSuperHeroPowerupSelectionData.timesSelectedSuperHeroPowerup >= this.DataSheet.Settings.GetInt("superhero_free_trials"))
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Increments the count of superhero selection and saves it to the memory.
	/// </summary>
	public void OnSuperHeroSelect(bool wasAlreadyEnabled)
	{
		// Only a fresh enable uses up a free trial. Re-selecting a power-up that is already on
		// neither counts nor saves.
		if (!wasAlreadyEnabled)
		{
			this.playerSuperHeroPowerupSelectionData.timesSelectedSuperHeroPowerup++;

			Singleton<GameController>.Instance.SavePlayerData(false, null);
		}
	}

	public static PlayerSuperHeroPowerupSelectionModel Merge(PlayerSuperHeroPowerupSelectionModel primary, PlayerSuperHeroPowerupSelectionModel secondary){

		PlayerSuperHeroPowerupSelectionModel result = new PlayerSuperHeroPowerupSelectionModel();
		PlayerSuperHeroPowerupSelectionData primaryData = primary.playerSuperHeroPowerupSelectionData;
		PlayerSuperHeroPowerupSelectionData secondaryData = secondary.playerSuperHeroPowerupSelectionData;

		// Both copies count the same earlier selections, so the higher count is kept.
		result.playerSuperHeroPowerupSelectionData.timesSelectedSuperHeroPowerup = Mathf.Max((int)primaryData.timesSelectedSuperHeroPowerup, (int)secondaryData.timesSelectedSuperHeroPowerup);

		return result;
	}
}
