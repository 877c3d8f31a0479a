/*
 * Pushes a probe texture and a global tint to all shaders, and applies the skybox and fog to
 * RenderSettings. It applies them on enable, on inspector edits, and every frame in edit mode.
 * During play it updates only when UpdateProbes is called, as the fader does after blending its
 * bands.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightProbes : MonoBehaviour
{
    public Texture2D ProbeTexture;

    [ColorUsage(true, true, 0, 2, 1, 1)]
    public Color GlobalColor = Color.white;
    public Material Skybox;

    [Header("Fog Settings")]
    public bool IsFogEnabled;
    public Color FogColor;
    public FogMode FogMode = FogMode.Linear;
    public float FogStartDistance;
    public float FogEndDistance;
    public float FogDensity;

    public void UpdateProbes()
    {
        // A null texture leaves whatever global probe texture was set before in place.
        if (ProbeTexture != null)
        {
            Shader.SetGlobalTexture(UphillRushHash.SHADER_PROBE_TEXTURE, ProbeTexture);
        }
        Shader.SetGlobalColor(UphillRushHash.SHADER_GLOBAL_COLOR, GlobalColor);

        RenderSettings.skybox = Skybox;
        RenderSettings.fog = IsFogEnabled;
        RenderSettings.fogColor = FogColor;
        RenderSettings.fogMode = FogMode;
        RenderSettings.fogStartDistance = FogStartDistance;
        RenderSettings.fogEndDistance = FogEndDistance;
        RenderSettings.fogDensity = FogDensity;
    }

    private void OnEnable()
    {
        UpdateProbes();
    }

    void Update()
    {
        if(!Application.isPlaying)
            UpdateProbes();
    }

    private void OnValidate()
    {
        UpdateProbes();
    }

}
