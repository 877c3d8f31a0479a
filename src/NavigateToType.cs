/// <summary>
/// Screen the main menu opens next (PlayerData.navigateToToken / navigateToTokenTwo). None means stay.
/// </summary>
public enum NavigateToType
{
	None,
	Store,
	Worldmap,
	Worldmap_From_Game,
	Select_Character,
	Select_Ride,
	Select_Ride_FromPopup,
	DailyChallenge,
	LevelCreator_Create,
	LevelCreator_New,
	LevelCreator_TopRated,
	LevelCreator_Download
}
