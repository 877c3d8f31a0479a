// Stand-in for the Google Play OBB Downloader plugin (Android expansion files). The expansion folder is
// <persistentDataPath>/obb and the main expansion file is main.obb in it; there is no Play Store to fetch it from.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public const string MainObbFileName = "main.obb";

    public static string GetExpansionFilePath() => Path.Combine(Application.persistentDataPath, "obb");

    public static string GetMainOBBPath(string expansionFilePath)
    {
        string path = Path.Combine(expansionFilePath, MainObbFileName);
        return File.Exists(path) ? path : null;
    }

    public static void FetchOBB() => Debug.Log("GooglePlayDownloader: no store to fetch the expansion file from");

    // Removes the other .obb files of the folder, keeping the main one.
    public static void DeleteOldObbFiles(string expansionFilePath)
    {
        if (!Directory.Exists(expansionFilePath)) return;
        foreach (string file in Directory.GetFiles(expansionFilePath, "*.obb"))
            if (Path.GetFileName(file) != MainObbFileName) File.Delete(file);
    }
}
