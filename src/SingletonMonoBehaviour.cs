using System.Linq;
using UnityEngine;

/// <summary>
/// Asks whether a live object of type T exists, without making one.
/// </summary>
public static class SingletonMonoBehaviour<T>
{
    public static bool DoesInstanceExist()
    {
        return Object.FindObjectsOfType<Object>().OfType<T>().Any();
    }
}
