// The game's in-house track topology library (namespace Topology): the curve a track piece is bent along.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Topology
{
	/// <summary>
	/// A smooth curve (Catmull-Rom) through its knots, in the piece's local space. The "ED" evaluations take t as a
	/// fraction of the curve's length (equal distances for equal steps of t), not of the knot parameter; past 0 or 1
	/// the curve runs on straight along its end tangent. Tracks run in the x/y plane, so a frame's side axis
	/// (binormal) is z and its normal is the track's up: a frame is the matrix whose columns are tangent, normal,
	/// binormal and point (see ExtensionMethods.MatrixExtension). A curve with fewer than two knots counts as missing.
	/// </summary>
	[Serializable]
	public class Curve3D
	{
		const int StepsPerSpan = 16;

		public List<Vector3> Knots = new List<Vector3>();

		[NonSerialized] Vector3[] points;
		[NonSerialized] float[] distances;

		public static implicit operator bool(Curve3D curve) => curve != null && curve.Knots != null && curve.Knots.Count >= 2;

		public float Length { get { Sample(); return distances[distances.Length - 1]; } }

		public Vector3 EvaluateED(double t)
		{
			Sample();
			float d = (float)t * Length;
			int i = SegmentAt(d);
			float segment = distances[i + 1] - distances[i];
			float u = segment > 0f ? (d - distances[i]) / segment : 0f;
			return points[i] + (points[i + 1] - points[i]) * u;
		}

		public Matrix4x4 EvaluateUpFrameED(double t)
		{
			Sample();
			int i = SegmentAt((float)t * Length);
			Vector3 tangent = (points[i + 1] - points[i]).normalized;
			Vector3 normal = Vector3.Cross(Vector3.forward, tangent).normalized;
			Matrix4x4 frame = Matrix4x4.identity;
			frame.SetColumn(0, tangent);
			frame.SetColumn(1, normal);
			frame.SetColumn(2, Vector3.Cross(tangent, normal));
			Vector3 p = EvaluateED(t);
			frame.SetColumn(3, new Vector4(p.x, p.y, p.z, 1f));
			return frame;
		}

		// The sample segment holding distance d; before the start or past the end, the first or last one.
		int SegmentAt(float d)
		{
			int lo = 0, hi = distances.Length - 2;
			while (lo < hi)
			{
				int mid = (lo + hi + 1) / 2;
				if (distances[mid] <= d) lo = mid; else hi = mid - 1;
			}
			return lo;
		}

		// Points along the curve and the distance run to each, taken once.
		void Sample()
		{
			if (points != null) return;
			int spans = Knots.Count - 1, n = spans * StepsPerSpan + 1;
			points = new Vector3[n];
			distances = new float[n];
			for (int s = 0; s < spans; s++)
			{
				Vector3 p1 = Knots[s], p2 = Knots[s + 1];
				Vector3 p0 = s > 0 ? Knots[s - 1] : p1 * 2f - p2, p3 = s + 2 < Knots.Count ? Knots[s + 2] : p2 * 2f - p1;
				for (int k = s == 0 ? 0 : 1; k <= StepsPerSpan; k++)
				{
					float u = k / (float)StepsPerSpan, u2 = u * u, u3 = u2 * u;
					points[s * StepsPerSpan + k] = 0.5f * (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p1 * 3f - p0 - p2 * 3f + p3) * u3);
				}
			}
			for (int i = 1; i < n; i++) distances[i] = distances[i - 1] + (points[i] - points[i - 1]).magnitude;
		}
	}
}
