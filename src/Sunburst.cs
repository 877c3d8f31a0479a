/*
 * Draws a filled ellipse as a UI triangle fan fitted to its rect and accepts every raycast.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sunburst : MaskableGraphic
{
	[SerializeField]
	private int resolution = 16;

	private Vector2 cachedZeroVector2;

	private Vector3 cachedZeroVector3;

	public override bool Raycast(Vector2 sp, Camera eventCamera)
	{
		return true;
	}

	protected override void Awake()
	{
		base.Awake();
		cachedZeroVector2 = Vector2.zero;
		cachedZeroVector3 = Vector3.zero;
	}

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
		vh.AddVert(cachedZeroVector3, color, cachedZeroVector2);
		// Loops resolution+1 times so the last rim vertex repeats the first and closes the fan;
		// with 16, vertices 1 to 17 form 16 triangles.
		for (int i = 0; i < resolution + 1; i++)
		{
			float fraction = (float)i / resolution;
			float angle = fraction * 2f * Mathf.PI;
			// Rim UV y runs from 0 to 1 around the circle.
			vh.AddVert(new Vector3(Mathf.Cos(angle) * base.rectTransform.sizeDelta.x, Mathf.Sin(angle) * base.rectTransform.sizeDelta.y) * 0.5f, color, new Vector2(1f, fraction));
		}
		for (int j = 0; j < resolution; j++)
		{
			vh.AddTriangle(0, j + 1, j + 2);
		}
	}
}
