/*
 * In the editor, when play starts directly in startingScene rather than through LoadSceneLoader,
 * replaces all open scenes with toScene by a synchronous single-mode load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneRedirector : MonoBehaviour
{

    [SerializeField]
    private string startingScene = string.Empty;

    [SerializeField]
    private string toScene = string.Empty;

    private IEnumerator Start()
    {
        if (Application.isEditor)
        {
            // Waits 0.3 s of real time before checking, and only in the editor.
            yield return CoroutineUtil.WaitForSecondsRealtime(0.3f);
        }

        if (Constants.IS_EDITOR && !LoadSceneLoader.IsLoadingFromOtherScene && TSSceneManager.IsActiveScene(startingScene))
        {
            TSSceneManager.LoadScene(toScene, false, LoadSceneMode.Single, null);
        }
    }
}
