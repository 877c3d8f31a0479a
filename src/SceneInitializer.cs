using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks a scene's start-up steps. Each step registers a key with WaitForCompletion and reports it
/// with Complete; the scene is initialized when every key that waited has completed. On Awake it
/// hands itself to the active loading screen (or to the splash screens) that waits for it.
/// </summary>
public class SceneInitializer : MonoBehaviour
{
    readonly HashSet<string> pendingKeys = new HashSet<string>();

    public bool IsInitialized => pendingKeys.Count == 0;

    void Awake()
    {
        LoadSceneLoader.AddSceneInitializer(this);
    }

    public void WaitForCompletion(string key)
    {
        pendingKeys.Add(key);
    }

    /// <summary>
    /// A key that never waited, or that already completed, changes nothing.
    /// </summary>
    public void Complete(string key)
    {
        pendingKeys.Remove(key);
    }
}
