// The game's world map in the main menu: the level-selection scenes ("Level_selection" and one per world, loaded
// with the menu) that the level selection screen shows.
using UnityEngine;

public class WorldController : SingleSceneSingleton<WorldController>
{
	/// <summary>
	/// True once the map and the level selections of worlds 1 and 2 are loaded (world 3 is optional, as for
	/// GameController.ShowWorldmapView).
	/// </summary>
	public static bool HasWorldLevelselectionsLoaded()
	{
		return Exists
			&& SceneContainerObject.GetReference(Constants.C_SCENE_LEVELSELECTION) != null
			&& SceneContainerObject.GetReference(Constants.C_SCENE_LEVELSELECTION_WORLD_1) != null
			&& SceneContainerObject.GetReference(Constants.C_SCENE_LEVELSELECTION_WORLD_2) != null;
	}

	/// <summary>
	/// The level selections load showing; the menu opens on the ride and character, so the map is put away until
	/// the level selection screen shows it.
	/// </summary>
	public void Init()
	{
		Singleton<GameController>.Instance.HideWorldmapView();
	}
}
