/*
 * Pushes an inspector-edited array of HDR emissive colors, along with its length, into the
 * assigned renderer's material property block once, when the component wakes. OnValidate keeps the
 * array between 1 and 16 entries.
 */
using UnityEngine;

public class EmissiveColors : MonoBehaviour
{
    private const int MIN_COLOR_COUNT = 1;
    private const int MAX_COLOR_COUNT = 16;

    [ColorUsage(false, true, 0f, 4f, 0.25f, 4f)] public Color[] Colors = new Color[MAX_COLOR_COUNT];
    public Renderer Renderer;

    static readonly int EMISSIVE_COLORS_ID = Shader.PropertyToID("_EmissiveColors");
    static readonly int EMISSIVE_COLOR_COUNT_ID = Shader.PropertyToID("_EmissiveColorCount");

    MaterialPropertyBlock mpb;

    void Awake()
    {
        mpb = new MaterialPropertyBlock();
        UpdatePropoertyBlock();
    }

    void UpdatePropoertyBlock()
    {
        if (Renderer != null)
        {
            // Reads the renderer's current block first so that properties already set on it
            // survive when the block is written back.
            Renderer.GetPropertyBlock(mpb);
            
            mpb.SetVectorArray(EMISSIVE_COLORS_ID, Colors.ToVector());
            mpb.SetFloat(EMISSIVE_COLOR_COUNT_ID, Colors.Length);

            Renderer.SetPropertyBlock(mpb);
        }
    }

    // Do not allow the end user to define a color array with an invalid number of array elements
    void OnValidate()
    {
        // Array.Resize keeps the existing entries; growing pads with default (transparent black)
        // colors and shrinking drops the tail.
        if (Colors.Length < MIN_COLOR_COUNT)
            System.Array.Resize(ref Colors, MIN_COLOR_COUNT);

        if (Colors.Length > MAX_COLOR_COUNT)
            System.Array.Resize(ref Colors, MAX_COLOR_COUNT);
    }
}
