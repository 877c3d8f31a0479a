using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Null-safe UI setters that touch an element only when its state actually changes.
/// </summary>
public static class GUIUtil
{
    public static void SetActive(GameObject gameObject, bool active)
    {
        if (gameObject != null && gameObject.activeSelf != active) gameObject.SetActive(active);
    }

    public static void SetActive(Component component, bool active)
    {
        if (component != null) SetActive(component.gameObject, active);
    }

    public static void SetActive(GameObject[] gameObjects, bool active)
    {
        if (gameObjects == null) return;
        foreach (GameObject gameObject in gameObjects) SetActive(gameObject, active);
    }

    public static void SetText(Text label, string text)
    {
        if (label != null && label.text != text) label.text = text;
    }

    public static void SetImageSprite(Image image, Sprite sprite)
    {
        if (image != null && image.sprite != sprite) image.sprite = sprite;
    }
}
