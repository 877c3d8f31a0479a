/*
 * Holds sphere and capsule collider dimensions, with a static table of preset settings for each
 * RideColliderType that the static constructor fills once.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RideColliderSettings
{
    /// <summary>
    /// Each entry is a single shared instance, so changing a looked-up preset changes it for every
    /// later lookup.
    /// </summary>
    public static readonly Dictionary<RideColliderType, RideColliderSettings> ColliderSetting_Presets;

    public float sphereOffset;

    public float sphereRadius;

    public float capsuleRadius;

    public float capsuleHeight;

	 static RideColliderSettings()
    {
        // Offset and height scale 1x, 2x, 3x across sizes (0.5/1.4, 1/2.8, 1.5/4.2), while both
        // radii stay 0.2.
        RideColliderSettings.ColliderSetting_Presets = new Dictionary<RideColliderType, RideColliderSettings>() { { RideColliderType.NORMAL, new RideColliderSettings() { sphereRadius = 0.2f, sphereOffset = 0.5f, capsuleHeight = 1.4f, capsuleRadius = 0.2f } }, { RideColliderType.LARGE, new RideColliderSettings() { sphereRadius = 0.2f, sphereOffset = 1f, capsuleHeight = 2.8f, capsuleRadius = 0.2f } }, { RideColliderType.XLARGE, new RideColliderSettings() { sphereRadius = 0.2f, sphereOffset = 1.5f, capsuleHeight = 4.2f, capsuleRadius = 0.2f } } };
    }
}
