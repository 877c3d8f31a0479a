/*
 * Gives rough shape measures for any Collider, chosen by its type: a center, an equivalent radius
 * and an approximate volume. Sphere, capsule and box colliders use their own local parameters. Any
 * other collider falls back to its world-space bounds, so those results are in world units and
 * follow the axis-aligned box.
 */
using UnityEngine;

namespace ExtensionMethods
{

    public static class ColliderExtension
    {

        public static Vector3 Center(this Collider c)
        {
            if (c is SphereCollider)
            {
                return (c as SphereCollider).center;
            }

            if (c is CapsuleCollider)
            {
                return (c as CapsuleCollider).center;
            }


            if (c is BoxCollider)
            {
                return (c as BoxCollider).center;
            }

            return c.bounds.center;
        }

        public static float Radius(this Collider c)
        {
            if (c is SphereCollider)
            {
                return (c as SphereCollider).radius;
            }

            if (c is CapsuleCollider)
            {
                var cap = c as CapsuleCollider;
                // Capsule radius is the cube root of r²·h/2; radius 1 and height 2 give 1.
                return Mathf.Pow(cap.radius * cap.radius * cap.height * 0.5f, 1.0f / 3.0f);
            }


            if (c is BoxCollider)
            {
                var box = c as BoxCollider;
                // Half the edge of a cube with the box's volume; size 2×2×2 gives 1.
                return Mathf.Pow(box.size.x * box.size.y * box.size.z, 1.0f / 3.0f) * 0.5f;
            }

            return Mathf.Pow(c.bounds.size.x * c.bounds.size.y * c.bounds.size.z, 1.0f / 3.0f) * 0.5f;
        }


        public static float Volume(this Collider c)
        {
            if (c is SphereCollider)
            {
                var sp = c as SphereCollider;
                // 4.18879 is 4π/3, the sphere volume factor.
                return sp.radius * sp.radius * sp.radius * 4.18879f;
            }

            if (c is CapsuleCollider)
            {
                var ca = c as CapsuleCollider;
                // 2.094395 is 2π/3, so the capsule is measured as an ellipsoid with semi-axes r, r
                // and h/2.
                return ca.radius * ca.radius * ca.height*2.094395f;
            }


            if (c is BoxCollider)
            {
                var bo = c as BoxCollider;
                // 0.5235988 is π/6, the volume of the ellipsoid inscribed in the box; a 2×2×2 box
                // gives about 4.19.
                return bo.size.x * bo.size.y * bo.size.z*0.5235988f;
            }

            return c.bounds.size.x * c.bounds.size.y * c.bounds.size.z * 0.5235988f;
        }
    }
}
