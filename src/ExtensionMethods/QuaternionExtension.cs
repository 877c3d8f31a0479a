/*
 * Adds in-place quaternion normalization and a per-axis arcsine of the vector part.
 */
using UnityEngine;

namespace ExtensionMethods
{
	public static class QuaternionExtension 
	{
		public static void Normalize(this ref Quaternion m)
		{
			// A zero quaternion gives n of 0, which makes every component NaN.
			float n = Mathf.Sqrt(m.x*m.x+m.y*m.y+m.z*m.z+m.w*m.w);
			m.x/=n;
			m.y/=n;
			m.z/=n;
			m.w/=n;
		}
		
		public static Vector3 AngularMomentum(this Quaternion m)
		{
			return new Vector3(Mathf.Asin(m.x), Mathf.Asin(m.y), Mathf.Asin(m.z));
		}
		
	}
}
