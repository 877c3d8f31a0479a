using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public static class Extensions
{
    /// <summary>
    /// Recursively set the layer of the object and all it's children to the given layer
    /// </summary>
    /// <param name="targetObject">Target object</param>
    /// <param name="layer">Target layer</param>
    public static void SetLayerRecursively(this GameObject targetObject, int layer)
    {
        if (targetObject == null) return;

        targetObject.gameObject.layer = layer;

        // Enumerating a Transform yields only direct children; deeper levels come through
        // recursion.
        foreach (Transform child in targetObject.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
