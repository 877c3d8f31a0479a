/*
 * Builds a surface frame matrix at a raycast hit. For a mesh collider with a reported triangle, it
 * reads triangles, tangents, normals and UVs from a static per-mesh cache. It blends the three
 * vertices' data with the hit's barycentric weights and moves the tangent and normal into world
 * space. Otherwise it derives axes from the hit normal and world up. A negative x scale reorders
 * the triangle's vertices and flips the tangent and binormal in the result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ExtensionMethods
{   
    public static class RaycastHitExtension 
    {
	    /// <summary>
	    /// Scratch for the hit triangle's three vertex indices, shared by all calls.
	    /// </summary>
	    private static int[] iCache = new int[3];

        struct CachedMeshData
        {
            public int[] triangles;
            public Vector4[] tangents;
            public Vector3[] normals;
            public Vector2[] texCoords;

            public CachedMeshData(int[] triangles, Vector4[] tangents, Vector3[] normals, Vector2[] texcoords)
            {
                this.triangles = triangles;
                this.tangents = tangents;
                this.normals = normals;
                this.texCoords = texcoords;
            }
        }

        /// <summary>
        /// Keyed by Mesh reference and filled on first hit; entries are not refreshed, so mesh
        /// edits made after the first hit are not seen until ClearMeshCache.
        /// </summary>
        private static Dictionary<Mesh, CachedMeshData> cachedMeshDictionary = new Dictionary<Mesh, CachedMeshData>();
    
        public static void ClearMeshCache()
        {
            // Replaces the dictionary, dropping every cached mesh at once.
            cachedMeshDictionary = new Dictionary<Mesh, CachedMeshData>();
        }

        public static Matrix4x4 Frame(this RaycastHit hit)
        {
	        Vector3 T, N, B;
	        Matrix4x4 m = Matrix4x4.identity;
		
	        MeshCollider meshCollider = hit.collider as MeshCollider;
	        int polyIndex = hit.triangleIndex;
	        Vector3 normal;
	        Vector3 tangent;
        
            Vector3 bari = hit.barycentricCoordinate;
	        Vector2 texCoords= new Vector2(0.0f, 0.0f);
		
	        bool mirrored = false;
	        if (hit.transform != null)
	        {
		        Vector3 s = hit.transform.localScale;
		        // Only the sign of the x scale is checked for mirroring.
		        mirrored = s.x < 0;
	        }
	
	        // A convex collider reports no triangle (index -1), so it takes the fallback frame.
	        if (meshCollider!= null && meshCollider.sharedMesh != null && polyIndex >= 0)
	        {
    	        Mesh currentMesh = meshCollider.sharedMesh;
                CachedMeshData currentCachedMeshData;
                if (!cachedMeshDictionary.TryGetValue(currentMesh, out currentCachedMeshData))
                {//mesh not in cache
                    currentCachedMeshData = new CachedMeshData(currentMesh.triangles, currentMesh.tangents, currentMesh.normals, currentMesh.uv);
                    cachedMeshDictionary.Add(currentMesh, currentCachedMeshData);
                }
                // Mirrored reads the triangle's vertices in order 0, 2, 1, so bari.y weights the
                // third vertex and bari.z the second.
                if (mirrored)
		        {
                    // A slot is filled only if the index array is long enough; otherwise it keeps
                    // the index left by an earlier call.
                    if (currentCachedMeshData.triangles.Length > polyIndex * 3 + 0)
                    {
                        iCache[0] = currentCachedMeshData.triangles[polyIndex * 3+0];
                    }
                    if (currentCachedMeshData.triangles.Length > polyIndex * 3 + 2)
                    {
                        iCache[1] = currentCachedMeshData.triangles[polyIndex * 3+2];
                    }
                    if (currentCachedMeshData.triangles.Length > polyIndex * 3 + 1)
                    {
                        iCache[2] = currentCachedMeshData.triangles[polyIndex * 3+1];
                    }
		        }
		        else
		        {
                    if (currentCachedMeshData.triangles.Length > polyIndex * 3 + 0)
                    {
                        iCache[0] = currentCachedMeshData.triangles[polyIndex * 3+0];
                    }
                    if (currentCachedMeshData.triangles.Length > polyIndex * 3 + 2)
                    {
                        iCache[1] = currentCachedMeshData.triangles[polyIndex * 3+1];
                    }
                    if (currentCachedMeshData.triangles.Length > polyIndex * 3 + 1)
                    {
                        iCache[2] = currentCachedMeshData.triangles[polyIndex * 3+2];
                    }
		        }
                // Barycentric blend: weights (0.5, 0.5, 0) give the midpoint of the first two
                // slots' UVs.
                texCoords = currentCachedMeshData.texCoords[iCache[0]] * bari.x +
                            currentCachedMeshData.texCoords[iCache[1]] * bari.y +
                            currentCachedMeshData.texCoords[iCache[2]] * bari.z;
                // Tangents are Vector4; assigning the blend to a Vector3 drops w.
                tangent = currentCachedMeshData.tangents[iCache[0]] * bari.x +
                          currentCachedMeshData.tangents[iCache[1]] * bari.y +
                          currentCachedMeshData.tangents[iCache[2]] * bari.z;

                normal = currentCachedMeshData.normals[iCache[0]] * bari.x +
                         currentCachedMeshData.normals[iCache[1]] * bari.y +
                         currentCachedMeshData.normals[iCache[2]] * bari.z;
                // Both vectors go through the collider's local-to-world matrix, then normalizing
                // removes scale and the shortening that blending causes.
                Matrix4x4 localToGlobal = hit.collider.transform.localToWorldMatrix;
                T = localToGlobal.MultiplyVector(tangent);
                T = T.normalized;
                N = localToGlobal.MultiplyVector(normal);
                N = N.normalized;
                // The cross product is unit length only if T and N are perpendicular.
                B = Vector3.Cross(T, N);
	        }
	        else
	        {
		        // Fallback frame from the hit normal and world up; a normal parallel to up gives
		        // zero B and T.
		        N = hit.normal;
		        B = Vector3.Cross(N, Vector3.up).normalized;
		        T = Vector3.Cross(N, B);
	        }
	        if (mirrored)
	        {
		        m.SetColumn(0, -T);
		        m.SetColumn(1,  N);
		        m.SetColumn(2, -B);
		        // The origin shifts along B by the interpolated u coordinate; u of 0.25 moves it a
		        // quarter unit. In the fallback, u is 0, so the origin is the hit point.
		        m.SetColumn(3,  hit.point - B*texCoords.x);
	        }
	        else
	        {
		        m.SetColumn(0, T);
		        m.SetColumn(1, N);
		        m.SetColumn(2, B);
		        m.SetColumn(3, hit.point + B*texCoords.x);
	        }
	        // Keeps the matrix affine, as SetColumn(3) writes a Vector4 whose w comes from the
	        // Vector3.
	        m.m33 = 1;
	        return m;
        }
    }
}
