/*
 * Lazily caches the first loaded asset of type T, searching again whenever the cached reference is
 * null or destroyed.
 */
using UnityEngine;
using System.Linq;

public abstract class SingletonScriptableObject<T> : ScriptableObject
    where T : ScriptableObject
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
                _instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
            return _instance;
        }
    }
}
