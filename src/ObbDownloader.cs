/*
 * Finds the Android expansion file at startup and loads LaunchScene once it is available. In the
 * editor it succeeds at once. Otherwise, a missing main file triggers a fetch, then a routine
 * polls for the path, loads it through a file URI and deletes old expansion files. On success it
 * either shows RestartPopup (after a fetch) or sets gotOBB, which Start polls for. Any failure
 * shows a popup whose OK quits.
 */
using UnityEngine;
using System.Collections;

public class ObbDownloader : MonoBehaviour
{
    [SerializeField]
    bool LOGGING = true;

    [SerializeField]
    GameObject RestartPopup;

	bool gotOBB = false;
    bool isLoadingObb = false;

    bool willDownloadObb;
	string expansionPath;
    IEnumerator Start()
    {
        // The object outlives scene loads; Start loads LaunchScene as its final step.
        DontDestroyOnLoad(this);

        GetOBB();
        
        // After a fetch, Start stops here, and the routine ends with RestartPopup instead of
        // loading the scene.
        if (willDownloadObb) yield break;

        // On the error paths gotOBB stays false, so this loop keeps waiting.
        while (!gotOBB)
        {
            yield return CoroutineUtil.WaitForSeconds(0.1f);
        }

        yield return CoroutineUtil.WaitForSeconds(0.5f);

        if (LOGGING) Debug.Log("Loading normal sequence now!");
        TSSceneManager.LoadScene("LaunchScene");
    }

    public void GetOBB()
    {
        if (Application.isEditor)
        {
            gotOBB = true;
            return;
        }
        
        if (LOGGING) Debug.Log("Attempting to get external storage...");

        expansionPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expansionPath != null)
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expansionPath);
            if (LOGGING) Debug.Log("OBB Main path = " + mainPath);

            if (string.IsNullOrEmpty(mainPath))
            {
                if (LOGGING) Debug.Log("Does nat have OBB Main path! Fetching obb!");
                GooglePlayDownloader.FetchOBB();

                willDownloadObb = true;
            }


            StartCoroutine(GetOBBRoutine());
        }
        else
        {
            Debug.Log("External storage is not available!");
            PopupUtil.Show("installIsCorruptAndroid", null, null, OnClickedOkIsCorrupt, true);
        }
    }

    IEnumerator GetOBBRoutine()
    {
        // 60 tries at half a second gives about 30 seconds.
        int maxGetPathCount = 60;
        string mainPath = null;

        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expansionPath);

            if (LOGGING) Debug.Log("waiting for mainPath " + mainPath);

            maxGetPathCount--;
            if (maxGetPathCount <= 0) break;

        } while (mainPath == null);

        // The loop also stops on an empty path, which fails here just like a path that never
        // arrived.
        if (string.IsNullOrEmpty(mainPath))
        {
            PopupUtil.Show("installIsCorruptAndroid", null, null, OnClickedOkIsCorrupt, true);
            Debug.LogError("Unable to retrieve obb file.. Showing 'install is corrupt' - popup to user.");
            yield break;
        }

        // GetOBB is public and can start further routines; this flag lets only the first load the
        // file.
        if (isLoadingObb) yield break;

        isLoadingObb = true;
        string uri = "file://" + mainPath;

        if (LOGGING) Debug.Log("loading from cache, URI : " + uri);
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
        while (!www.isDone) { yield return null; }

        if (string.IsNullOrEmpty(www.error))
        {
            if (LOGGING) Debug.Log("obb downloaded/loaded, deleting old obb files...");
            GooglePlayDownloader.DeleteOldObbFiles(expansionPath);

            if (willDownloadObb)
            {
                RestartPopup.SetActive(true);
            }
            else gotOBB = true;
        }
        else
        {
            Debug.LogError("Error getting obb! Msg: " + www.error);
            PopupUtil.Show("installIsCorruptAndroid", null, null, OnClickedOkIsCorrupt, true);
        }
    }

    public void OnClickedOkIsCorrupt()
    {
        Application.Quit();
    }
}
