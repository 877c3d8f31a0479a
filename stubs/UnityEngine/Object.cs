// Stand-in for the Unity engine's UnityEngine.Object: identity, "destroyed equals null", Destroy and
// Instantiate (a real copy of the object, or of a whole GameObject hierarchy with its components).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = Interlocked.Increment(ref lastId);
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) EngineLoop.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.LiveObjects(false).OfType<T>().ToArray();

        public static Object Instantiate(Object original) => Clone(original, null, true, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);

            // Copy the hierarchy out of any scene first, so nothing wakes before every field is copied.
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, map, null);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);

            Transform t = root.transform, st = src.transform;
            if (parent != null) t.SetParentRaw(parent);
            else root.ownScene = SceneManagement.SceneManager.SceneForNew();
            if (pose.HasValue) { t.position = pose.Value.pos; t.rotation = pose.Value.rot; }
            else if (parent == null || worldStays) { t.position = st.position; t.rotation = st.rotation; }

            foreach (var o in map.Values.ToArray())
                if (o is Component c && !(c is Transform)) EngineLoop.Fill(c);
            if (root.activeInHierarchy) EngineLoop.ActiveChanged(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = GameObject.CreateDetached(src.name);
            go.CopyStateFrom(src);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                copy.wireDepth = c.wireDepth;
                if (c is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabledRaw;
                map[c] = copy;
            }
            foreach (Transform child in src.transform) CopyTree(child.gameObject, map, go.transform);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.Construct(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                EngineLoop.WakeAsset(copy);
                return copy;
            }
            // Any other asset is copied shallowly here, so its reference fields stay shared with
            // the original; Unity makes an independent copy of the asset.
            var clone = (Object)original.MemberwiseClone();
            clone.id = Interlocked.Increment(ref lastId);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        // Copies what the engine would serialize: the game's serialized fields (deep, references into the copied
        // hierarchy remapped), and for the engine's own types every field except events.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !UnitySerialization.IsCoreType(t); t = t.BaseType)
            {
                bool engineType = UnitySerialization.IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? typeof(Delegate).IsAssignableFrom(f.FieldType) || UnitySerialization.IsEvent(f.FieldType)
                                   : !UnitySerialization.IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
            }
            Type t = v.GetType();
            if (t.IsValueType && (t.IsPrimitive || t.IsEnum || UnitySerialization.IsEngineType(t))) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CopyValue(e, map, depth));
                return list;
            }
            // A UnityEvent comes out empty in this stub; Unity copies its serialized persistent
            // listeners along with the other fields.
            if (UnitySerialization.IsEvent(t)) return UnitySerialization.New(t);
            if (depth >= 10 || !UnitySerialization.CanSerialize(t)) return v;
            object copy = UnitySerialization.New(t);
            if (copy == null) return v;
            foreach (var f in UnitySerialization.Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
