/*
 * Animates every blend shape of the attached skinned mesh each frame, using either Perlin noise or
 * sine waves whose phases are spread across the shapes. Each weight is a 0..1 value raised to
 * Power, which sharpens the peaks. It is then scaled to the 0..100 blend range, and is optionally
 * divided by the sum of the weights first.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class Dance : MonoBehaviour
{
	[SerializeField]
	private SkinnedMeshRenderer skinnedMeshRenderer;

	public float Speed = 1f;

	[Range(1f, 20f)]
	public float Power = 1f;

	public bool Random;

	public bool Normalized;

	private float offset;

	private float[] weights;

	private void Awake()
	{
		if (skinnedMeshRenderer == null)
		{
			skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		}
		// There is one extra slot. Index 0 is computed and counts toward the normalizing sum, but
		// each slot i of 1..n drives blend shape i-1.
		weights = new float[skinnedMeshRenderer.sharedMesh.blendShapeCount + 1];
		// A random start offset keeps several dancers from moving in step.
		offset = UnityEngine.Random.value;
	}

	private void Update()
	{
		float time = (Time.time + offset) * Speed;
		float weightSum = 0f;
		if (Random)
		{
			for (int i = 0; i < weights.Length; i++)
			{
				float noise = Mathf.Clamp01(Mathf.PerlinNoise(time, i + 0.5f));
				weights[i] = Mathf.Pow(noise, Power);
				weightSum += weights[i];
			}
		}
		else
		{
			for (int i = 0; i < weights.Length; i++)
			{
				// Phase offsets of 2i/length spread the slots evenly over one sine period of 2:
				// with three slots they are 0, 0.67 and 1.33.
				float wave = Mathf.Sin((time + (float)i / weights.Length * 2f) * Mathf.PI);
				weights[i] = Mathf.Pow((wave + 1f) / 2f, Power);
				weightSum += weights[i];
			}
		}
		if (Normalized)
		{
			for (int i = 1; i < weights.Length; i++)
			{
				float weight = weights[i] / weightSum * 100f;
				skinnedMeshRenderer.SetBlendShapeWeight(i - 1, weight);
			}
		}
		else
		{
			for (int i = 1; i < weights.Length; i++)
			{
				float weight = weights[i] * 100f;
				skinnedMeshRenderer.SetBlendShapeWeight(i - 1, weight);
			}
		}
	}
}
