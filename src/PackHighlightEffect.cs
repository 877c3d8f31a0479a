// The glow on a highlighted pack cell: shown while the component is enabled (the cell enables it for a
// highlighted pack) and highlights are allowed. SetHighlightEffect allows or stops all of them at once, e.g.
// while a panel or popup covers the list.
using System.Collections.Generic;
using UnityEngine;

public class PackHighlightEffect : MonoBehaviour
{
    private static readonly List<PackHighlightEffect> effects = new List<PackHighlightEffect>();
    private static bool highlightsAllowed = true;

    [SerializeField] private GameObject objectHighlight;

    public static void SetHighlightEffect(bool allowed)
    {
        highlightsAllowed = allowed;
        foreach (PackHighlightEffect effect in effects.ToArray())
        {
            effect.Show(allowed);
        }
    }

    private void OnEnable()
    {
        effects.Add(this);
        Show(highlightsAllowed);
    }

    private void OnDisable()
    {
        effects.Remove(this);
        Show(false);
    }

    private void Show(bool show)
    {
        if (objectHighlight != null)
        {
            objectHighlight.SetActive(show);
        }
    }
}
