using UnityEngine;

/// <summary>
/// Blends several configured bands into one LightProbes component each frame, weighted by how close
/// the main camera is to each band on the x axis.
/// </summary>
[RequireComponent(typeof(LightProbes))]
public class LightProbeFader : MonoBehaviour
{
    [SerializeField]
    private LightProbes lightProbe;

    [System.Serializable]
    public struct LightProbeBand
    {

        /// <summary>
        /// HDR colour field, so band colours can exceed 1 and add up past full brightness before
        /// averaging.
        /// </summary>
        [ColorUsage(true, true, 0, 2, 1, 1)]
        public Color GlobalColor;

        public Color FogColor;
        public float FogStartDistance;
        public float FogEndDistance;
        public float FogDensity;

        /// <summary>
        /// Only this transform's x position is read, as the band's centre along the track.
        /// </summary>
        public Transform Weight;
    }

    public LightProbeBand[] Bands;

    private void Awake()
    {
        if (this.lightProbe == null)
            lightProbe = GetComponent<LightProbes>();
    }

    void Update()
    {
        Fade();
    }

    /// <summary>
    /// Every blended field is zeroed first because the loop accumulates into it; the sum is then
    /// divided by the total weight to give a weighted average.
    /// </summary>
    void Fade()
    {
        float totalWeight = 0f;

        lightProbe.GlobalColor = Color.black;
        lightProbe.FogColor = Color.black;
        lightProbe.FogStartDistance = 0;
        lightProbe.FogEndDistance = 0;
        lightProbe.FogDensity = 0;

        //Loop bands to get weight and mix values
        for (int i = 0; i < Bands.Length; i++)
        {
            var band = Bands[i];

            //Get value from distance
            var distance = (Camera.main.transform.position.x - band.Weight.position.x) * 0.001f;
            var weight = WeightFunction(distance);
            totalWeight += weight;

            //Mix
            lightProbe.GlobalColor += band.GlobalColor * weight;

            lightProbe.FogColor += band.FogColor * weight;
            lightProbe.FogStartDistance += band.FogStartDistance * weight;
            lightProbe.FogEndDistance += band.FogEndDistance * weight;
            lightProbe.FogDensity += band.FogDensity * weight;
        }

        //Average values           
        lightProbe.GlobalColor /= totalWeight;

        lightProbe.FogColor /= totalWeight;
        lightProbe.FogStartDistance /= totalWeight;
        lightProbe.FogEndDistance /= totalWeight;
        lightProbe.FogDensity /= totalWeight;

        //Update probe
        lightProbe.UpdateProbes();
    }

    float WeightFunction(float value)
    {
        // Inverse fourth power, so nearer bands dominate sharply: a distance of 0.5 weighs 16, a
        // distance of 1 weighs 1. The sign of the distance does not matter. A band at the camera
        // weighs as one 0.1 m away, so the weight stays finite.
        return 1 / Mathf.Pow(Mathf.Max(Mathf.Abs(value), 0.0001f), 4);
    }
}
