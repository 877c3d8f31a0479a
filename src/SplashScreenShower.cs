using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives in LaunchScene. It shows the splash screens one after another while the menu scenes load
/// behind them, then waits until the menu scene is loaded and every scene initializer handed to it
/// is initialized, makes the menu scene active and unloads its own scene.
/// </summary>
public class SplashScreenShower : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> splashScreens = new List<GameObject>();
    [SerializeField]
    private float splashScreenDuration = 1.5f;
    [SerializeField]
    private string sceneToActivate = Constants.C_SCENE_MAINMENU;

    static readonly List<SceneInitializer> sceneInitializers = new List<SceneInitializer>();

    public static bool IsDoneWithSplashScreens { get; private set; }

    public static void AddSceneInitializer(SceneInitializer initializer)
    {
        if (!sceneInitializers.Contains(initializer))
        {
            sceneInitializers.Add(initializer);
        }
    }

    void Awake()
    {
        IsDoneWithSplashScreens = false;
        foreach (GameObject splash in splashScreens)
        {
            if (splash != null) splash.SetActive(false);
        }
    }

    IEnumerator Start()
    {
        foreach (GameObject splash in splashScreens)
        {
            if (splash == null) continue;
            splash.SetActive(true);
            yield return new WaitForSeconds(splashScreenDuration);
            splash.SetActive(false);
        }

        while (!SceneManager.GetSceneByName(sceneToActivate).isLoaded)
        {
            yield return null;
        }
        // One more frame, so every object of the loaded scene has started and said what it waits for.
        yield return null;
        // Destroyed initializers (a scene unloaded meanwhile) no longer hold the splash back.
        while (sceneInitializers.Exists(initializer => initializer != null && !initializer.IsInitialized))
        {
            yield return null;
        }
        sceneInitializers.Clear();

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneToActivate));
        IsDoneWithSplashScreens = true;
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }
}
