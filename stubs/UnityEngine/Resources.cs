// Stand-in for the Unity engine's UnityEngine.Resources, ScriptableObject and TextAsset. Assets are files under
// <AppContext.BaseDirectory>/Resources/: <path>.json is a ScriptableObject's data or a prefab
// ({"name":..., "components":[{"type":..., "fields":{...}}]}), .txt/.json/.csv/.bytes a TextAsset's text.
// Art that is not there (sprites, textures, materials, fonts, clips, meshes, prefabs) comes back as a blank
// placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Construct(type);
            EngineLoop.WakeAsset(so);
            return so;
        }
        internal static ScriptableObject Construct(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        internal TextAsset() { }
        public string text { get; internal set; } = "";
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (cache.TryGetValue(path, out var o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
            if (cache.TryGetValue(key, out o) && o) return o;
            o = LoadFile(path, systemTypeInstance);
            if (o == null) return null;
            cache[key] = o;
            if (!(cache.TryGetValue(path, out var first) && first)) cache[path] = o;
            return o;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.Schedule(() => request.loaded = Load(path, type));
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
                .Distinct().OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => Load(p, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(key);
        }

        /// <summary>
        /// Finishes at once and unloads nothing: cached assets stay cached. Unity instead frees
        /// unreferenced assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
            => EngineLoop.LiveObjects(true).Concat(cache.Values.Where(o => o)).OfType<T>().Distinct().ToArray();

        internal static void ResetCache() => cache.Clear();

        static Object LoadFile(string path, Type type)
        {
            string file = Path.Combine(Root, path), name = Path.GetFileName(path);
            string json = File.Exists(file + ".json") ? File.ReadAllText(file + ".json") : null;
            if (type == typeof(TextAsset)) return LoadText(file, name);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // An abstract asset type is resolved by the file name, as the asset's own type.
                Type asset = type.IsAbstract ? FindType(name, type) : type;
                return json == null || asset == null ? null : LoadScriptable(json, asset, name);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Prefab(path, json, type);
                return type == typeof(GameObject) || go == null ? go : go.GetComponent(type);
            }
            if (type != typeof(Object)) return EngineLoop.PlaceholderObject(type, name, null);
            if (json != null)
            {
                if (JToken.Parse(json) is JObject j && j["components"] != null) return Prefab(path, json, typeof(GameObject));
                var soType = FindType(name, typeof(ScriptableObject));
                if (soType != null) return LoadScriptable(json, soType, name);
            }
            return LoadText(file, name);
        }

        static TextAsset LoadText(string file, string name)
        {
            foreach (var ext in textExtensions)
                if (File.Exists(file + ext)) return new TextAsset { name = name, text = File.ReadAllText(file + ext) };
            return null;
        }

        static ScriptableObject LoadScriptable(string json, Type type, string name)
        {
            var so = ScriptableObject.Construct(type);
            so.name = name;
            try { JsonUtility.FromJsonOverwrite(json, so); }
            catch (Exception e) { Debug.LogError("Resources: can't read " + name + ".json as " + type.Name + ": " + e.Message); return null; }
            EngineLoop.WakeAsset(so);
            return so;
        }

        // A prefab: an asset GameObject in no scene (no Awake until it is instantiated).
        static GameObject Prefab(string path, string json, Type type)
        {
            string key = path + "|prefab";
            bool wantsComponent = type != typeof(GameObject) && !type.IsAbstract;
            if (!(cache.TryGetValue(key, out var cached) && cached is GameObject go && go))
            {
                if (json == null && type.IsAbstract) return null;
                go = json != null ? BuildPrefab(JObject.Parse(json), Path.GetFileName(path)) : GameObject.CreateDetached(Path.GetFileName(path));
                cache[key] = go;
            }
            if (json == null && wantsComponent && go.GetComponent(type) == null)
            {
                var c = go.AddQuiet(type);
                if (c != null) EngineLoop.Fill(c);
            }
            return go;
        }

        static GameObject BuildPrefab(JObject j, string defaultName)
        {
            var go = GameObject.CreateDetached((string)j["name"] ?? defaultName);
            var added = new List<Component>();
            foreach (var entry in (j["components"] as JArray ?? new JArray()).OfType<JObject>())
            {
                Type t = FindType((string)entry["type"], typeof(Component));
                if (t == null) { Debug.LogError("Resources: unknown component type " + entry["type"] + " in prefab " + go.name); continue; }
                var c = go.AddQuiet(t);
                if (c == null) continue;
                if (entry["fields"] is JObject fields) JsonUtility.Populate(fields, c);
                added.Add(c);
            }
            foreach (var c in added) if (!(c is Transform)) EngineLoop.Fill(c);
            return go;
        }

        static Type FindType(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string key = baseType.Name + ":" + name;
            lock (types)
            {
                if (types.TryGetValue(key, out var found)) return found;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    found = all.FirstOrDefault(t => (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract);
                    if (found != null) break;
                }
                return types[key] = found;
            }
        }
    }
}
