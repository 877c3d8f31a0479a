using UnityEngine;

/// <summary>
/// A persistent singleton MonoBehaviour. Instance returns the live one, looking it up among the
/// active objects when none is known yet, and otherwise makes it on a new GameObject; either way
/// it is kept across scene loads. Exists tells whether one is live without making one.
/// Subclasses declare their own Awake, so the base adds none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (Find() == null)
            {
                // Awake runs inside AddComponent; a lookup made from it finds this same component.
                T created = new GameObject(typeof(T).Name).AddComponent<T>();
                if (instance == null)
                {
                    Keep(created);
                }
            }
            return instance;
        }
    }

    public static bool Exists => Find() != null;

    static T Find()
    {
        if (instance == null)
        {
            T found = FindObjectOfType<T>();
            if (found != null)
            {
                Keep(found);
            }
        }
        return instance;
    }

    static void Keep(T value)
    {
        instance = value;
        DontDestroyOnLoad(value.transform.root.gameObject);
    }

    public virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
