// Stand-in for the Unity engine's rendering side: UnityEngine.Camera, Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter,
// Mesh, CombineInstance, Material, MaterialPropertyBlock, Shader, Texture, Texture2D, Sprite, Font, RenderSettings, FogMode,
// GL, Graphics, Gizmos, StaticBatchingUtility, Screen and SystemInfo. Nothing is drawn: holders keep what they are given;
// meshes combine and measure for real; a camera projects points with its plain perspective or orthographic projection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// A fixed size that tests may set, unlike Unity, where Screen.width and Screen.height
        /// report the real window and cannot be assigned.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The .NET GC's available-memory figure in MB, not the device's physical RAM that Unity
        /// reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public class Camera : Behaviour
    {
        // The first live, enabled camera (no tags here).
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // World point to screen pixels (z = distance in front of the camera).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            float w = pixelWidth, h = pixelHeight, aspect = w / h, nx, ny;
            if (orthographic) { nx = v.x / (orthographicSize * aspect); ny = v.y / orthographicSize; }
            else
            {
                float t = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
                nx = v.x / (v.z * t * aspect); ny = v.y / (v.z * t);
            }
            return new Vector3((nx + 1f) * 0.5f * w, (ny + 1f) * 0.5f * h, v.z);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        private Texture2D tex;
        public Rect rect { get; set; }
        public Texture2D texture { get => tex ??= new Texture2D((int)rect.width, (int)rect.height); set => tex = value; }
    }

    public class Font : Object
    {
        // No font system here: no OS font is known.
        public static string[] GetOSInstalledFontNames() => new string[0];
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font { name = fontname };
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        private static void SetGlobal(int id, object value) { lock (globals) globals[id] = value; }
        private static T GetGlobal<T>(int id) { lock (globals) return globals.TryGetValue(id, out var v) && v is T t ? t : default; }
        public static void SetGlobalColor(int nameID, Color value) => SetGlobal(nameID, value);
        public static void SetGlobalColor(string name, Color value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalVector(int nameID, Vector4 value) => SetGlobal(nameID, value);
        public static void SetGlobalVector(string name, Vector4 value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalTexture(int nameID, Texture value) => SetGlobal(nameID, value);
        public static void SetGlobalTexture(string name, Texture value) => SetGlobal(PropertyToID(name), value);
        public static Color GetGlobalColor(int nameID) => GetGlobal<Color>(nameID);
        public static Vector4 GetGlobalVector(int nameID) => GetGlobal<Vector4>(nameID);
        public static Texture GetGlobalTexture(int nameID) => GetGlobal<Texture>(nameID);
    }

    public class Material : Object
    {
        private static readonly int MainTex = Shader.PropertyToID("_MainTex");
        private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        public Vector2 mainTextureOffset { get => GetTextureOffset(MainTex); set => SetTextureOffset(MainTex, value); }
        public void SetTextureOffset(int nameID, Vector2 value) => offsets[nameID] = value;
        public Vector2 GetTextureOffset(int nameID) => offsets.TryGetValue(nameID, out var v) ? v : Vector2.zero;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        public void SetFloat(int nameID, float value) => values[nameID] = value;
        public void SetVectorArray(int nameID, Vector4[] values) => this.values[nameID] = (Vector4[])values.Clone();
        public float GetFloat(int nameID) => values.TryGetValue(nameID, out var v) && v is float f ? f : 0f;
        public Vector4[] GetVectorArray(int nameID) => values.TryGetValue(nameID, out var v) ? (Vector4[])((Vector4[])v).Clone() : null;
    }

    public class Renderer : Component
    {
        // The property block is runtime state: kept per renderer, not copied by Instantiate.
        private static readonly ConditionalWeakTable<Renderer, Dictionary<int, object>> blocks = new ConditionalWeakTable<Renderer, Dictionary<int, object>>();
        private Dictionary<int, object> block => blocks.GetOrCreateValue(this);
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.values.Clear();
            foreach (var kv in block) properties.values[kv.Key] = kv.Value;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.Clear();
            if (properties != null) foreach (var kv in properties.values) block[kv.Key] = kv.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        private List<float> weights = new List<float>();
        public Mesh sharedMesh { get; set; }
        public void SetBlendShapeWeight(int index, float value)
        {
            while (weights.Count <= index) weights.Add(0f);
            weights[index] = value;
        }
        public float GetBlendShapeWeight(int index) => index < weights.Count ? weights[index] : 0f;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])value.Clone(); }
        public Vector4[] tangents { get => (Vector4[])m_Tangents.Clone(); set => m_Tangents = (Vector4[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
        public Vector2[] uv2 { get => (Vector2[])m_Uv2.Clone(); set => m_Uv2 = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])value.Clone(); }
        /// <summary>
        /// Setting triangles leaves bounds untouched, unlike Unity, which recalculates the bounding
        /// volume on that assignment; call RecalculateBounds afterwards.
        /// </summary>
        public int[] triangles { get => subMeshes.SelectMany(t => t).ToArray(); set => subMeshes = new List<int[]> { (int[])value.Clone() }; }
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount => subMeshes.Count;
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reports the mesh's real blend shapes.
        /// </summary>
        public int blendShapeCount => 0;
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Joins the meshes into this one: each instance's vertices (moved by its matrix when useMatrices), with the
        // triangles of its sub-mesh, either as one sub-mesh or one sub-mesh per instance. A channel that some source
        // meshes lack is filled with zeros for their vertices.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var src = combine.Where(c => c.mesh != null).ToList();
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var tans = new List<Vector4>();
            var uvs = new List<Vector2>(); var uv2s = new List<Vector2>(); var cols = new List<Color>();
            var subs = new List<int[]>();
            bool hasN = src.Any(c => c.mesh.m_Normals.Length > 0), hasT = src.Any(c => c.mesh.m_Tangents.Length > 0);
            bool hasUv = src.Any(c => c.mesh.m_Uv.Length > 0), hasUv2 = src.Any(c => c.mesh.m_Uv2.Length > 0), hasC = src.Any(c => c.mesh.m_Colors.Length > 0);
            foreach (var c in src)
            {
                Mesh m = c.mesh; Matrix4x4 mx = useMatrices ? c.transform : Matrix4x4.identity;
                int start = verts.Count, n = m.m_Vertices.Length;
                for (int i = 0; i < n; i++)
                {
                    verts.Add(mx.MultiplyPoint3x4(m.m_Vertices[i]));
                    if (hasN) norms.Add(i < m.m_Normals.Length ? mx.MultiplyVector(m.m_Normals[i]).normalized : Vector3.zero);
                    if (hasT)
                    {
                        Vector4 t = i < m.m_Tangents.Length ? m.m_Tangents[i] : default;
                        Vector3 d = mx.MultiplyVector(new Vector3(t.x, t.y, t.z)).normalized;
                        tans.Add(new Vector4(d.x, d.y, d.z, t.w));
                    }
                    if (hasUv) uvs.Add(i < m.m_Uv.Length ? m.m_Uv[i] : Vector2.zero);
                    if (hasUv2) uv2s.Add(i < m.m_Uv2.Length ? m.m_Uv2[i] : Vector2.zero);
                    if (hasC) cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : default);
                }
                int[] tris = c.subMeshIndex >= 0 && c.subMeshIndex < m.subMeshes.Count ? m.subMeshes[c.subMeshIndex] : new int[0];
                subs.Add(tris.Select(t => t + start).ToArray());
            }
            m_Vertices = verts.ToArray(); m_Normals = norms.ToArray(); m_Tangents = tans.ToArray();
            m_Uv = uvs.ToArray(); m_Uv2 = uv2s.ToArray(); m_Colors = cols.ToArray();
            subMeshes = mergeSubMeshes || subs.Count == 0 ? new List<int[]> { subs.SelectMany(t => t).ToArray() } : subs;
            RecalculateBounds();
        }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Material skybox { get; set; }
    }

    // Drawing calls: there is no screen to draw on.
    public static class GL
    {
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    // Batching is a draw-call optimisation; nothing is drawn here.
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
