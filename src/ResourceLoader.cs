using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources in the background and keeps what it loaded until ClearCache, so a
/// path asked for again is answered at once. Callbacks run on the frame loop once the load is done.
/// </summary>
public class ResourceLoader : Singleton<ResourceLoader>
{
    readonly Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();

    public void Load(string path, Action<UnityEngine.Object> onLoaded)
    {
        Load(path, typeof(UnityEngine.Object), onLoaded);
    }

    public void LoadSprite(string path, Action<Sprite> onLoaded)
    {
        Load(path, typeof(Sprite), asset => onLoaded?.Invoke(asset as Sprite));
    }

    /// <summary>
    /// Drops the previous asset from the cache before loading the next, e.g. when the shown skin changes.
    /// </summary>
    public void UnloadAndLoad(string unloadPath, string loadPath, Action<UnityEngine.Object> onLoaded)
    {
        cache.Remove(Key(unloadPath, typeof(UnityEngine.Object)));
        Load(loadPath, onLoaded);
    }

    public void ClearCache()
    {
        cache.Clear();
    }

    static string Key(string path, Type type) => type.Name + ":" + path;

    void Load(string path, Type type, Action<UnityEngine.Object> onLoaded)
    {
        if (cache.TryGetValue(Key(path, type), out var cached) && cached != null)
        {
            onLoaded?.Invoke(cached);
            return;
        }
        StartCoroutine(LoadRoutine(path, type, onLoaded));
    }

    IEnumerator LoadRoutine(string path, Type type, Action<UnityEngine.Object> onLoaded)
    {
        ResourceRequest request = Resources.LoadAsync(path, type);
        yield return request;
        if (request.asset != null)
        {
            cache[Key(path, type)] = request.asset;
        }
        onLoaded?.Invoke(request.asset);
    }
}
