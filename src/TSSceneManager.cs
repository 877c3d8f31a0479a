using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loading over the engine's SceneManager. Asynchronous loads, unloads and scene switches
/// run as coroutines on a hidden runner object kept across scene loads; their callbacks come once
/// the operation is done.
/// </summary>
public static class TSSceneManager
{
    sealed class Runner : MonoBehaviour { }

    static Runner runner;

    static Coroutine Run(IEnumerator routine)
    {
        if (runner == null)
        {
            var runnerObject = new GameObject("TSSceneManager");
            UnityEngine.Object.DontDestroyOnLoad(runnerObject);
            runner = runnerObject.AddComponent<Runner>();
        }
        return runner.StartCoroutine(routine);
    }

    public static void LoadScene(string sceneName, bool async = false, LoadSceneMode mode = LoadSceneMode.Single, Action onSceneLoaded = null)
    {
        if (!async)
        {
            SceneManager.LoadScene(sceneName, mode);
            onSceneLoaded?.Invoke();
            return;
        }
        Run(WaitFor(SceneManager.LoadSceneAsync(sceneName, mode), onSceneLoaded));
    }

    /// <summary>
    /// The engine unloads a scene over a frame either way; the callback comes once it is gone, or at
    /// once when the scene is not loaded.
    /// </summary>
    public static void UnloadScene(string sceneName, bool async = true, Action onSceneUnloaded = null)
    {
        AsyncOperation operation = HasSceneLoaded(sceneName) ? SceneManager.UnloadSceneAsync(sceneName) : null;
        if (operation == null)
        {
            onSceneUnloaded?.Invoke();
            return;
        }
        Run(WaitFor(operation, onSceneUnloaded));
    }

    /// <summary>
    /// Shows the loading screen, unloads scenesToUnload, loads scenesToLoad (the first becomes the
    /// active scene) and then calls onSceneSwitched with that scene's name.
    /// </summary>
    public static void SwitchScenes(string[] scenesToUnload, string[] scenesToLoad, bool showLoadingPopup, Action<string> onSceneSwitched = null)
    {
        Run(LoadSceneLoader.StartLoadRoutine(scenesToUnload ?? new string[0], scenesToLoad ?? new string[0], showLoadingPopup, onSceneSwitched));
    }

    public static bool HasSceneLoaded(string sceneName)
    {
        return SceneManager.GetSceneByName(sceneName).isLoaded;
    }

    public static bool IsActiveScene(string sceneName)
    {
        return SceneManager.GetActiveScene().name == sceneName;
    }

    static IEnumerator WaitFor(AsyncOperation operation, Action onDone)
    {
        while (operation != null && !operation.isDone)
        {
            yield return null;
        }
        onDone?.Invoke();
    }
}
