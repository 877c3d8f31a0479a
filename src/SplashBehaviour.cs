/*
 * Emits a one-shot water splash whose strength comes from Magnitude, then destroys its own
 * GameObject three seconds after the last burst. A static counter tracks how many splashes are
 * currently enabled. Deep splashes add a second, delayed burst from DeepSplash.
 */
using System.Collections;
using UnityEngine;

public class SplashBehaviour : MonoBehaviour
{
    public static int count = 0;

    public ParticleSystem SurfaceSplash;
    public ParticleSystem DeepSplash;

    [HideInInspector]
    public float Magnitude;
    [HideInInspector]
    public bool Deep;

    private ParticleSystem.EmitParams SurfaceSplashParams = new ParticleSystem.EmitParams();
    private ParticleSystem.EmitParams DeepSplashParams = new ParticleSystem.EmitParams();

    private float power;

    private void Awake()
    {
        SurfaceSplashParams = new ParticleSystem.EmitParams();
        DeepSplashParams = new ParticleSystem.EmitParams();
    }

    private void OnEnable()
    {
        count++;
    }

    private void OnDisable()
    {
        count--;
    }

    private void Start()
    {
        StartCoroutine(PerformSplash());
    }

    private IEnumerator PerformSplash()
    {
        // Power saturates toward 1: Magnitude 4 gives 1 - e^-1 ≈ 0.63, so 31 particles per burst
        // and a 0.32 s delay before the deep burst.
        power = 1f - Mathf.Exp(-Magnitude * 0.25f);
        Vector3 velocity = Vector3.up * power;
        int particleCount = (int)(50 * power);

        // Emitting one particle at a time lets each particle get its own random lifetime, size and
        // speed.
        for (int i = 0; i < particleCount; i++)
        {
            SurfaceSplashParams.startLifetime = power * Random.Range(1f, 1.5f);
            SurfaceSplashParams.startSize = power * Random.Range(1f, 1.5f);
            SurfaceSplashParams.velocity = velocity * Random.Range(3f, 7f);

            SurfaceSplash.Emit(SurfaceSplashParams, 1);
        }

        if (Deep)
        {
            yield return CoroutineUtil.WaitForSeconds(power * 0.5f);

            for (int i = 0; i < particleCount; i++)
            {
                DeepSplashParams.velocity = velocity * Random.Range(2f, 10f);

                DeepSplash.Emit(DeepSplashParams, 1);
            }
        }

        yield return CoroutineUtil.WaitForSeconds(3f);
        Destroy(gameObject);
    }
}
