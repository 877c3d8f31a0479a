/*
 * Picks which world background scene to add to the game and loads it once the game data is ready.
 * Start polls each frame until GameController exposes both the data sheet and player data.
 * Initialize then resolves a world index from player data, editor scene rules and a random pick,
 * and builds the scene name from it. It skips loading if that scene is already open or the
 * start-scene condition fails. LoadScene and OnSceneLoaded bracket the load with a
 * WaitForCompletion/Complete pair on the optional SceneInitializer, keyed by this object's name
 * plus the scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IngameBackgroundLoader : MonoBehaviour
{
    [SerializeField]
    private SceneInitializer sceneInitializer;
    [SerializeField]
    private LoadSceneMode LoadSceneMode;
    [SerializeField]
    private string startingSceneName;
    [SerializeField]
    private bool onlyWhenStartingFromCurrentScene;

    [Tooltip("World to load by default, if set to 0 will pick random world.")]
    [SerializeField]
    private int DefaultWorldIndex = 1;

    [SerializeField]
    private bool LoadAsync = true;

    /// <summary>
    /// Upper bound for random picks; worlds are numbered from 1, so 3 means worlds 1 to 3.
    /// </summary>
    private int availableWorlds = 3;
    /// <summary>
    /// Set by Initialize and reused in the SceneInitializer key, so LoadScene and OnSceneLoaded
    /// both see the same value.
    /// </summary>
    private string sceneToLoad;

    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    /// <summary>
    /// Yielding null waits one frame per check, so Initialize runs only after both GameController
    /// properties are non-null.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        while (DataSheet == null || PlayerData == null)
        {
            yield return null;
        }

        Initialize();
    }

    private void Initialize()
    {
        int worldToLoad = DefaultWorldIndex;
        if (GameController.PlayerData != null)
        {
            worldToLoad = GameController.PlayerData.SelectedWorldIndex;
        }

        // In the editor, the level editor and user-created level scenes ignore the player's
        // selection and use the default index. That index may itself be 0 and then falls into the
        // random branch below.
        if (Constants.IS_EDITOR && (gameObject.scene.name == "LevelEditor" || gameObject.scene.name == "GameUserCreated"))
        {
            // Special case for level editor scene.
            worldToLoad = DefaultWorldIndex;
        }

        if (worldToLoad == 0)
        {
            // Special case for level editor scene and user generated levels scene.
            if (gameObject.scene.name == "LevelEditor" || gameObject.scene.name == "GameUserCreated") {
                worldToLoad = 1;
            }
            else
            {
                // Integer Random.Range excludes its upper bound, so with availableWorlds at 3 this
                // yields 1, 2 or 3.
                worldToLoad = Random.Range(1, availableWorlds + 1);
            }

            // Store it for random worlds so that it is available for other systems (music switching).
            if (GameController.PlayerData != null)
            {
                GameController.PlayerData.SelectedWorldIndex = worldToLoad;
            }
        }

        // For example, world 2 gives "GameBackground_World_2", and on a low-end device
        // "GameBackground_World_2_lowend".
        sceneToLoad = "GameBackground_World_" + worldToLoad;

        if (GameController.IsLowEndDevice)
        {
            sceneToLoad += "_lowend";
        }

        // Already loaded, no point in loading this again.
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            if (SceneManager.GetSceneAt(i).name == sceneToLoad)
            {
                return;
            }
        }

        // With this flag set, the background loads only when play started directly in
        // startingSceneName, not when the scene was reached through LoadSceneLoader's transition.
        if (onlyWhenStartingFromCurrentScene)
        {
            if (!LoadSceneLoader.IsLoadingFromOtherScene && TSSceneManager.IsActiveScene(startingSceneName))
            {
                LoadScene();
            }
        }
        else
        {
            LoadScene();
        }
    }

    private void LoadScene()
    {
        if (sceneInitializer != null)
        {
            // Registers a pending task under name plus scene name; OnSceneLoaded completes the
            // same key, so neither value may change between the two calls.
            sceneInitializer.WaitForCompletion(name + sceneToLoad);
        }

        TSSceneManager.LoadScene(sceneToLoad, LoadAsync, LoadSceneMode, OnSceneLoaded);
    }

    private void OnSceneLoaded()
    {
        if (sceneInitializer != null)
        {
            sceneInitializer.Complete(name + sceneToLoad);
        }
    }
}
