/*
 * Loads one configured scene when this object wakes, unless a scene of that name is already open.
 * With onlyWhenStartingFromCurrentScene set, it loads only in the editor and only when not
 * entering through a LoadSceneLoader transition. The load is wrapped by a
 * WaitForCompletion/Complete pair on the optional SceneInitializer, keyed by this object's name
 * plus the scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    private SceneInitializer sceneInitializer;
    [SerializeField]
    private LoadSceneMode LoadSceneMode;
    [SerializeField]
    private bool onlyWhenStartingFromCurrentScene;
    [SerializeField]
    private string Scene = "Debug";
    [SerializeField]
    private bool LoadAsync = true;

    void Awake()
    {
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            if (SceneManager.GetSceneAt(i).name == Scene)
            {
                return;
            }
        }

        if (onlyWhenStartingFromCurrentScene)
        {
            if (!LoadSceneLoader.IsLoadingFromOtherScene && Application.isEditor)
            {
                LoadScene();
            }
        }
        else
        {
            LoadScene();
        }
    }

    void LoadScene()
    {
        if (sceneInitializer != null)
        {
            // Completed in OnSceneLoaded with the same key, so Scene must not change in between.
            sceneInitializer.WaitForCompletion(name + Scene);
        }

        TSSceneManager.LoadScene(Scene, LoadAsync, LoadSceneMode, OnSceneLoaded);
    }

    private void OnSceneLoaded()
    {
        if (sceneInitializer != null)
        {
            sceneInitializer.Complete(name + Scene);
        }
    }
}
