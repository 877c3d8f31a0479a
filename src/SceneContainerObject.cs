using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks the root object of a scene's content so other scenes can reach it by name. It registers
/// under its identifier, or its scene's name when none is set, from Awake until it is destroyed,
/// so the container is still found while it is switched off.
/// </summary>
public class SceneContainerObject : MonoBehaviour
{
    static readonly Dictionary<string, SceneContainerObject> containers = new Dictionary<string, SceneContainerObject>();

    [SerializeField]
    private string identifier;

    private string key;

    void Awake()
    {
        key = string.IsNullOrEmpty(identifier) ? gameObject.scene.name : identifier;
        containers[key] = this;
    }

    void OnDestroy()
    {
        if (containers.TryGetValue(key, out var registered) && ReferenceEquals(registered, this))
        {
            containers.Remove(key);
        }
    }

    /// <summary>
    /// Null when no live container is registered under that name.
    /// </summary>
    public static GameObject GetReference(string name)
    {
        return containers.TryGetValue(name, out var container) && container != null ? container.gameObject : null;
    }
}
