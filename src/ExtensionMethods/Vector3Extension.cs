/*
 * Adds component-wise vector multiplication and a quaternion built from each component's sine and
 * the cosine of the vector's length.
 */
using UnityEngine;

namespace ExtensionMethods
{
	public static class Vector3Extension 
	{
		public static Vector3 Mul(this Vector3 a, Vector3 b)
		{
			return new Vector3(a.x*b.x, a.y*b.y, a.z*b.z);
		}	
		
		public static Quaternion Quaternion(this Vector3 a)
		{
			return new Quaternion(Mathf.Sin(a.x), Mathf.Sin(a.y), Mathf.Sin(a.z), Mathf.Cos(a.magnitude));
		}
	}
}
