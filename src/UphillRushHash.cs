using UnityEngine;

/// <summary>
/// Layer and shader property ids, looked up once instead of by name on every use.
/// </summary>
public static class UphillRushHash
{
    public static readonly int LAYER_TRACK = LayerMask.NameToLayer("Track");

    public static readonly int SHADER_GLOBAL_COLOR = Shader.PropertyToID("_GlobalColor");
    public static readonly int SHADER_PROBE_TEXTURE = Shader.PropertyToID("_ProbeTexture");
    public static readonly int SHADER_REALTIME = Shader.PropertyToID("_Realtime");
}
