/*
 * Adds to the data-driven display a way to set its layout element's preferred width.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ItemDisplay<T> : DataDrivenUI<T>
{
    [SerializeField] private LayoutElement layoutElement;

    public void SetPreferredWidth(float width)
    {
        layoutElement.preferredWidth = width;
    }
}
