using UnityEngine;

/// <summary>
/// Keeps the size and pivot of parent object the same as child.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class FitToChild : MonoBehaviour
{
    [SerializeField]
    RectTransform child;
    [SerializeField]
    Vector2 pivotOne = Vector2.zero;
    [SerializeField]
    Vector2 pivotTwo = Vector2.zero;

    /// <summary>
    /// Pivot is set to pivotOne before copying the child's size, so the resize happens around it.
    /// Child must be assigned or this throws.
    /// </summary>
    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.pivot = pivotOne;
        rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
        rt.sizeDelta = child.sizeDelta;

        SetPivot(rt, pivotTwo);
    }

    //Updated with the new method from http://answers.unity3d.com/answers/1103178/view.html
    public static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return;

        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }
}
