/*
 * Collects the shared enums, progress delegates and plug-in interfaces used by the mesh-baking
 * core. The enums select lightmap UV handling, log verbosity, output target, texture packing
 * algorithm, validation depth and tiling treatment. MBVersionInterface puts engine operations
 * behind one contract: activation, object lookup, UV channels, blend shapes, mesh clearing and
 * index format. TextureBlender lets a shader-specific object adjust pixels and non-texture
 * material properties while textures are combined.
 */
namespace DigitalOpus.MB.Core
{
    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping = 0,
        ignore_UV2 = 1,
        copy_UV2_unchanged = 2,
        generate_new_UV2_layout = 3,
        copy_UV2_unchanged_to_separate_rects = 4,
    }

    /// <summary>
    /// Values rise with verbosity from none (0) to trace (5), so comparing two levels numerically
    /// tells which is more verbose.
    /// </summary>
    public enum MB2_LogLevel
    {
        none = 0,
        error = 1,
        warn = 2,
        info = 3,
        debug = 4,
        trace = 5,
    }

    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject = 0,
        bakeMeshAssetsInPlace = 1,
        bakeIntoPrefab = 2,
    }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures = 0,
        MeshBakerTexturePacker = 1,
        MeshBakerTexturePacker_Fast = 2,
        MeshBakerTexturePacker_Horizontal = 3,
        MeshBakerTexturePacker_Vertical = 4,
    }

    public enum MB2_ValidationLevel
    {
        none = 0,
        quick = 1,
        robust = 2,
    }

    public interface MBVersionInterface
    {
        string version();
        int GetMajorVersion();
        int GetMinorVersion();
        bool GetActive(UnityEngine.GameObject go);
        void SetActive(UnityEngine.GameObject go, bool isActive);
        void SetActiveRecursively(UnityEngine.GameObject go, bool isActive);
        UnityEngine.Object[] FindSceneObjectsOfType(System.Type t);
        bool IsRunningAndMeshNotReadWriteable(UnityEngine.Mesh m);
        UnityEngine.Vector2[] GetMeshUV3orUV4(UnityEngine.Mesh m, bool get3, MB2_LogLevel LOG_LEVEL);
        void MeshClear(UnityEngine.Mesh m, bool t);
        void MeshAssignUV3(UnityEngine.Mesh m, UnityEngine.Vector2[] uv3s);
        void MeshAssignUV4(UnityEngine.Mesh m, UnityEngine.Vector2[] uv4s);
        UnityEngine.Vector4 GetLightmapTilingOffset(UnityEngine.Renderer r);
        UnityEngine.Transform[] GetBones(UnityEngine.Renderer r);
        void OptimizeMesh(UnityEngine.Mesh m);
        int GetBlendShapeFrameCount(UnityEngine.Mesh m, int shapeIndex);
        float GetBlendShapeFrameWeight(UnityEngine.Mesh m, int shapeIndex, int frameIndex);
        /// <summary>
        /// Returns nothing, so the frame data comes back through the vs, ns and ts arrays, which
        /// the caller allocates.
        /// </summary>
        void GetBlendShapeFrameVertices(UnityEngine.Mesh m, int shapeIndex, int frameIndex, UnityEngine.Vector3[] vs, UnityEngine.Vector3[] ns, UnityEngine.Vector3[] ts);
        void ClearBlendShapes(UnityEngine.Mesh m);
        /// <summary>
        /// Takes the same three per-vertex arrays as GetBlendShapeFrameVertices, so a frame read
        /// with one call can be passed straight to the other.
        /// </summary>
        void AddBlendShapeFrame(UnityEngine.Mesh m, string nm, float wt, UnityEngine.Vector3[] vs, UnityEngine.Vector3[] ns, UnityEngine.Vector3[] ts);
        int MaxMeshVertexCount();
        void SetMeshIndexFormatAndClearMesh(UnityEngine.Mesh m, int numVerts, bool vertices, bool justClearTriangles);
    }

    public enum MB_ObjsToCombineTypes
    {
        prefabOnly = 0,
        sceneObjOnly = 1,
        dontCare = 2,
    }

    /// <summary>
    /// Shares member names with MB2_OutputOptions but not their numbers. For example,
    /// bakeIntoPrefab is 0 here and 2 there, so a plain cast between the two enums maps to the
    /// wrong option.
    /// </summary>
    public enum MB_OutputOptions
    {
        bakeIntoPrefab = 0,
        bakeMeshsInPlace = 1,
        bakeTextureAtlasesOnly = 2,
        bakeIntoSceneObject = 3,
    }

    public enum MB_RenderType
    {
        meshRenderer = 0,
        skinnedMeshRenderer = 1,
    }

    public enum MB_TextureTilingTreatment
    {
        none = 0,
        considerUVs = 1,
        edgeToEdgeX = 2,
        edgeToEdgeY = 3,
        edgeToEdgeXY = 4,
        unknown = 5,
    }

    /// <summary>
    /// Has the same parameters as ProgressUpdateDelegate but returns a bool, so the receiver can
    /// answer back to the code reporting progress.
    /// </summary>
    public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);

    public delegate void ProgressUpdateDelegate(string msg, float progress);

    /// <summary>
    /// DoesShaderNameMatch tests a shader name against this blender. The remaining members tint
    /// pixels, compare and copy non-texture material properties, and give a color for a property
    /// that has no texture.
    /// </summary>
    public interface TextureBlender
    {
        bool DoesShaderNameMatch(string shaderName);
        void OnBeforeTintTexture(UnityEngine.Material sourceMat, string shaderTexturePropertyName);
        UnityEngine.Color OnBlendTexturePixel(string shaderPropertyName, UnityEngine.Color pixelColor);
        bool NonTexturePropertiesAreEqual(UnityEngine.Material a, UnityEngine.Material b);
        void SetNonTexturePropertyValuesOnResultMaterial(UnityEngine.Material resultMaterial);
        UnityEngine.Color GetColorIfNoTexture(UnityEngine.Material m, ShaderTextureProperty texPropertyName);
    }
}
