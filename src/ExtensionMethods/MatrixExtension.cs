/*
 * Treats a Matrix4x4 as a frame whose first three columns are tangent, normal and binormal axes
 * and whose fourth is the origin, the layout RaycastHitExtension.Frame builds. DebugDraw shows the
 * axes as red, green and blue rays, and Lerp blends all sixteen entries.
 */
using UnityEngine;

namespace ExtensionMethods
{
	public static class MatrixExtension 
	{
		public static Vector3 Tangent(this Matrix4x4 m)
		{
			return m.GetColumn(0);
		}	
		
		public static Vector3 Normal(this Matrix4x4 m)
		{
			return m.GetColumn(1);
		}	
		
		public static Vector3 Binormal(this Matrix4x4 m)
		{
			return m.GetColumn(2);
		}
		
		public static Vector3 Point(this Matrix4x4 m)
		{
			return m.GetColumn(3);
		}
		
		public static void DebugDraw(this Matrix4x4 m, float size = 1, float duration = 0.0f, bool depthTest=true)
		{
			Debug.DrawRay(m.Point(), m.Tangent()*size, Color.red, duration, depthTest);
			Debug.DrawRay(m.Point(), m.Normal()*size, Color.green, duration, depthTest);
			Debug.DrawRay(m.Point(), m.Binormal()*size, Color.blue, duration, depthTest);
		}
	
		public static Matrix4x4 Lerp(this Matrix4x4 m, Matrix4x4 n, float t)
		{
			Matrix4x4 q = Matrix4x4.zero;
			// Entry-wise blending does not keep the axes unit length or perpendicular.
			for (int i=0; i<16; i++)
			{
				q[i] = n[i]*t + m[i]*(1-t);
			}
			return q;
		}

	}
}
