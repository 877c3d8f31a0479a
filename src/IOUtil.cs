/*
 * Reads, writes, renames, deletes and lists files under the app's persistent data folder, as a
 * singleton Unity component. Paths are the data folder, a slash, an optional sub-folder given a
 * trailing slash, then the file name. A name without an extension gets .txt, or .bytes for binary
 * saves. Async loads and queued saves do the file work on a background thread via Thread Ninja,
 * then return to the main thread before the callback runs. A coroutine started in Awake runs
 * queued saves one at a time, in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CielaSpike;
using UnityEngine;

public class IOUtil : Singleton<IOUtil>
{
    /// <summary>
    /// Cached in Awake so that code running on a background thread can build paths without calling
    /// the Unity API, which is limited to the main thread.
    /// </summary>
    private string persistentDataPath;
    /// <summary>
    /// Pending saves. The head item stays queued while it is being written, so it marks the save in
    /// progress.
    /// </summary>
    private Queue<EnqueuedSaveData> saveQueue = new Queue<EnqueuedSaveData>();

    public IOUtil() { }

    private void Awake()
    {
        persistentDataPath = Application.persistentDataPath;

        // This is the only place the save queue is processed, so SaveTextAsync requests are
        // written only once Awake has run.
        StartCoroutine(ProcessSaveQueue());
    }

    /// <summary>
    /// Polls once per frame and writes queued saves strictly one after another. It peeks, waits for
    /// the async save to finish, then dequeues, so two queued writes never overlap.
    /// </summary>
    private IEnumerator ProcessSaveQueue()
    {
        while(true)
        {
            if(saveQueue != null && saveQueue.Count > 0)
            {
                EnqueuedSaveData saveSettings = saveQueue.Peek();
                Coroutine saveRoutine = this.StartCoroutineAsync(SaveTextAsyncInternal(saveSettings.data, saveSettings.fileName, saveSettings.callback, saveSettings.subpath, saveSettings.subPathIsCustomPath));

                yield return saveRoutine;

                saveQueue.Dequeue();
            }

            yield return CoroutineUtil.WaitForEndOfFrame;
        }
    }

    /// <summary>
    /// Holds the arguments captured by SaveTextAsync for a later SaveTextAsyncInternal call.
    /// </summary>
    private struct EnqueuedSaveData
    {
        public string   data;
        public string   fileName;
        public Action<bool>     callback;
        public string   subpath;
        public bool     subPathIsCustomPath;
    }

    #region Load text
    /// <summary>
    /// Builds persistentDataPath/subPath/fileName, e.g. ("settings", "cfg") gives
    /// .../cfg/settings.txt. Returns null both when the file is missing and when reading fails, so
    /// callers cannot tell the two apart.
    /// </summary>
    private string LoadTextInternal(string fileName, string subPath)
    {
        if (!String.IsNullOrEmpty(subPath) && !subPath.EndsWith("/"))
            subPath += "/";

        if (!Path.HasExtension(fileName))
            fileName += ".txt";

        StringBuilder possibleNewFilePath = new StringBuilder();
        possibleNewFilePath.AppendFormat("{0}/{1}{2}", persistentDataPath, subPath, fileName);

        string loadFilePath = possibleNewFilePath.ToString();

        if (!File.Exists(loadFilePath))
            return null;

        try
        {
            return File.ReadAllText(loadFilePath, Encoding.UTF8);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }

    public static String LoadText(String fileName, String subPath = "")
    {
        return Instance.LoadTextInternal(fileName, subPath);
    }

    /// <summary>
    /// Returns at once. The callback later receives the text, or null, on the main thread.
    /// </summary>
    public static void LoadTextAsync(string fileName,string subPath, Action<string> callback)
    {
        Instance.StartCoroutineAsync(Instance.LoadTextAsyncInternal(fileName, callback, subPath));
    }

    private IEnumerator LoadTextAsyncInternal(String fileName, Action<string> callback, String subPath)
    {
        // The read runs on a worker thread, which is why LoadTextInternal uses the cached root
        // path.
        yield return Ninja.JumpBack;

        String loadedText = LoadTextInternal(fileName, subPath);

        // Switches back to the main thread so the callback may touch Unity objects.
        yield return Ninja.JumpToUnity;

        if (callback != null)
            callback(loadedText);
    }
    #endregion

    #region Save text
    /// <summary>
    /// Only enqueues the request. ProcessSaveQueue performs the write in a later frame, after which
    /// the callback gets true or false. Requests for the same file are applied in the order they
    /// were enqueued.
    /// </summary>
    public void SaveTextAsync(String data, string filename, String subPath = "",bool subPathIsCustomPath = false, Action<bool> callback = null)
    {
        saveQueue.Enqueue(new EnqueuedSaveData {data = data, fileName = filename, subpath = subPath, callback = callback, subPathIsCustomPath = subPathIsCustomPath});
    }

    private IEnumerator SaveTextAsyncInternal(String data, string fileName, Action<bool> callback, string subPath, bool subPathIsCustomPath)
    {
        yield return Ninja.JumpBack;

        bool success = SaveTextInternal(data, fileName, subPath, subPathIsCustomPath, persistentDataPath);

        yield return Ninja.JumpToUnity;

        if (callback != null)
            callback(success);
    }

    /// <summary>
    /// Static and given the root path explicitly, so it can run off the main thread and outside
    /// play mode. Logs and returns false on any IO exception.
    /// </summary>
    private static bool SaveTextInternal(String data, string fileName, String subPath, bool subPathIsCustomPath, string persistentDataPath)
    {
        if (!String.IsNullOrEmpty(subPath) && !subPath.EndsWith("/"))
            subPath += "/";

        if (!Path.HasExtension(fileName))
            fileName += ".txt";

        StringBuilder savePath = new StringBuilder();

        // A custom subPath is used as the whole directory, e.g. "/tmp/out" and "a" write
        // /tmp/out/a.txt. Otherwise the sub-folder is relative to the data folder.
        if (subPathIsCustomPath)
        {
            savePath.AppendFormat("{0}", subPath);
        }
        else
        {
            savePath.AppendFormat("{0}/{1}", persistentDataPath, subPath);
        }

        string saveFilePath = savePath.ToString();

        try
        {
            // Creates any missing folders, nested ones included, before writing. An existing file
            // is overwritten.
            if (!Directory.Exists(saveFilePath))
                Directory.CreateDirectory(saveFilePath);

            File.WriteAllText((saveFilePath + fileName), data, Encoding.UTF8);

            return true;
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("Exception for saving the file {0}", fileName);
            Debug.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// Writes synchronously on the calling thread. Outside play mode the root comes from
    /// Application.persistentDataPath directly instead of from the singleton instance.
    /// </summary>
    public static bool SaveText(String data, string fileName, String subPath = "", bool subPathIsCustomPath = false)
    {
        if(Application.isPlaying)
        {
            return SaveTextInternal(data, fileName, subPath, subPathIsCustomPath, Instance.persistentDataPath);
        }
        else
        {
            return SaveTextInternal(data, fileName, subPath, subPathIsCustomPath, Application.persistentDataPath);
        }
    }
    #endregion

    /// <summary>
    /// Uses the same layout as text saves but always under the data folder, defaults to .bytes and
    /// writes the raw bytes.
    /// </summary>
    public static bool SaveBinary(byte[] bytes, string fileName, String subPath = "")
    {
        if (!String.IsNullOrEmpty(subPath) && !subPath.EndsWith("/"))
            subPath += "/";

        if (!Path.HasExtension(fileName))
            fileName += ".bytes";

        StringBuilder savePath = new StringBuilder();
        savePath.AppendFormat("{0}/{1}", Application.persistentDataPath, subPath);

        string saveFilePath = savePath.ToString();

        try
        {
            if (!Directory.Exists(saveFilePath))
                Directory.CreateDirectory(saveFilePath);

            File.WriteAllBytes((saveFilePath + fileName), bytes);

            return true;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// Adds no extension and no slash: the parts are joined verbatim, so ("a.txt", "cfg/") checks
    /// .../cfg/a.txt.
    /// </summary>
    public static bool FileExists(string fileName, String subPath = "")
    {
        StringBuilder possibleNewFilePath = new StringBuilder();
        possibleNewFilePath.AppendFormat("{0}/{1}{2}", Application.persistentDataPath, subPath, fileName);

        string loadFilePath = possibleNewFilePath.ToString();

        return File.Exists(loadFilePath);
    }

    /// <summary>
    /// Does nothing when the file is absent. A failed delete is only logged.
    /// </summary>
    public static void DeleteFileAt(string fileName, String subPath)
    {
        if (!String.IsNullOrEmpty(subPath) && !subPath.EndsWith("/"))
            subPath += "/";

        if (!Path.HasExtension(fileName))
            fileName += ".txt";

        StringBuilder savePath = new StringBuilder();
        savePath.AppendFormat("{0}/{1}{2}", Application.persistentDataPath, subPath, fileName);

        string deleteFilePath = savePath.ToString();
        if (!File.Exists(deleteFilePath))
            return;

        try
        {
            File.Delete(deleteFilePath);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Both names get .txt when they have no extension, and both sit in the same sub-folder.
    /// Returns false if the source is missing, or if the destination exists and overwriting is off.
    /// </summary>
    public static bool RenameFile(string source, string destination, String subPath, bool overWriteDestination)
    {
        if (!String.IsNullOrEmpty(subPath) && !subPath.EndsWith("/"))
            subPath += "/";

        if (!Path.HasExtension(source))
            source += ".txt";

        if (!Path.HasExtension(destination))
            destination += ".txt";

        StringBuilder savePath = new StringBuilder();
        savePath.AppendFormat("{0}/{1}{2}", Application.persistentDataPath, subPath, source);
        string oldFilePath = savePath.ToString();

        StringBuilder newSavePath = new StringBuilder();
        newSavePath.AppendFormat("{0}/{1}{2}", Application.persistentDataPath, subPath, destination);
        string newFilePath = newSavePath.ToString();

        if (!File.Exists(oldFilePath))
            return false;

        if (File.Exists(newFilePath))
        {
            // This delete sits outside the try below, so an exception from it reaches the caller.
            if (overWriteDestination)
                File.Delete(newFilePath);
            else
                return false;
        }

        try
        {
            File.Move(oldFilePath, newFilePath);
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// Returns bare file names without extension, not paths. A missing directory or any failure
    /// yields an empty array.
    /// </summary>
    public static string[] GetFilesIn(String subPath, string fileExtension = null, bool searchInSubDirectories = true, string[] excludedFiles = null)
    {
        if (!String.IsNullOrEmpty(subPath) && !subPath.EndsWith("/"))
            subPath += "/";

        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0}/{1}", Application.persistentDataPath, subPath);

        if (!(Directory.Exists(sb.ToString())))
        {
            Debug.LogWarning(String.Format("GetFilesIn: Directory does not exist \"{0}\"", subPath));
            return new string[0];
        }

        try
        {
            // Turns an extension such as ".json" into the pattern "*.json". Null matches every
            // file.
            if (fileExtension == null)
                fileExtension = "*.*";
            else
                fileExtension = "*" + fileExtension;

            SearchOption searchOption = searchInSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            string[] filePaths = Directory.GetFiles(sb.ToString(), fileExtension, searchOption);

            if (!String.IsNullOrEmpty(fileExtension))
                for (int i = 0; i < filePaths.Length; i++)
                {
                    string file = filePaths[i];
                    // Strips the folder and the extension, so files of the same name in different
                    // sub-folders give duplicate entries.
                    filePaths[i] = Path.GetFileNameWithoutExtension(file);
                }

            // Exclusions are compared exactly against the stripped names, so list them without
            // folder or extension.
            if (excludedFiles != null)
            {
                List<string> finalPaths = new List<string>();

                for (int i = 0; i < filePaths.Length; i++)
                {
                    bool excludePath = false;
                    for (int j = 0; j < excludedFiles.Length; j++)
                    {
                        if (filePaths[i] == excludedFiles[j])
                        {
                            excludePath = true;
                            break;
                        }
                    }

                    if (!excludePath)
                        finalPaths.Add(filePaths[i]);
                }

                return finalPaths.ToArray();
            }
            else
            {
                return filePaths;
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return new string[0];
        }
    }
}
