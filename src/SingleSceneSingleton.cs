using UnityEngine;

/// <summary>
/// One instance per scene: Awake registers it (subclasses that override Awake call SetInstance),
/// and it goes with its scene. Instance never makes one; without a registered live instance it
/// looks among the active objects and is null when there is none.
/// </summary>
public class SingleSceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static bool Exists => Instance != null;

    protected static void SetInstance(T value)
    {
        instance = value;
    }

    protected virtual void Awake()
    {
        SetInstance(this as T);
    }
}
