// Stand-in only (no Unity counterpart): the engine's frame loop and its bookkeeping of live objects, pending
// Starts, coroutines, invokes, async operations and deferred destroys. A start program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime { get; set; } = 1f / 60f;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly List<Action> posted = new List<Action>();

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly float repeat;
            internal float at;
            internal Invocation(MonoBehaviour owner, string method, float at, float repeat) { this.owner = owner; this.method = method; this.at = at; this.repeat = repeat; }
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        // Thread-safe: the action runs on the frame loop at the start of the next frame.
        public static void Post(Action action) { lock (posted) posted.Add(action); }

        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray()) if (!go.destroyed && go.transform.parent == null) Guard(() => DestroyNow(go));
            foreach (var so in scriptables.ToArray()) Guard(() => DestroyNow(so));
            foreach (var go in gameObjects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            foreach (var so in scriptables) so.destroyed = true;
            gameObjects.Clear(); scriptables.Clear(); behaviours.Clear(); pendingStart.Clear();
            coroutines.Clear(); invokes.Clear(); operations.Clear(); destroys.Clear();
            lock (posted) posted.Clear();
            Time.Reset();
            FrameTime = 1f / 60f;
            SceneManager.ResetScenes();
            Resources.ResetCache();
            PlayerPrefs.ResetCache();
            Application.ResetState();
        }

        static void Frame()
        {
            Time.Advance(FrameTime);
            Action[] actions;
            lock (posted) { actions = posted.ToArray(); posted.Clear(); }
            foreach (var a in actions) Guard(a);
            foreach (var op in operations.ToArray())
                if (op.frame < Time.frameCount && op.allowSceneActivation) { operations.Remove(op); Guard(op.Complete); }

            foreach (var b in pendingStart.ToArray())
            {
                if (b.destroyed) { pendingStart.Remove(b); continue; }
                if (!b.isActiveAndEnabled) continue;
                pendingStart.Remove(b);
                b.started = true;
                if (Call(b, b.Msgs.Start) is IEnumerator routine && b.isActiveAndEnabled) b.StartCoroutine(routine);
            }
            if (Time.timeScale > 0f)
            {
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // FixedUpdate runs exactly once per frame whenever timeScale is above 0, while
                // Unity runs it zero or more times a frame to keep pace with fixedDeltaTime.
                Send(m => m.FixedUpdate);
                RunCoroutines(Coroutine.Fixed);
                Time.deltaTime = dt;
            }
            Send(m => m.Update);
            RunCoroutines(Coroutine.Normal);
            RunInvokes();
            Send(m => m.LateUpdate);
            RunCoroutines(Coroutine.EndOfFrame);

            var due = destroys.Where(d => d.at <= Time.time).ToList();
            destroys.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) Guard(() => DestroyNow(d.obj));

            behaviours.RemoveAll(b => b.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);
            scriptables.RemoveAll(s => s.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        static void Send(Func<Messages, MethodInfo> pick)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started || b.destroyed) continue;
                var m = pick(b.Msgs);
                if (m != null && b.isActiveAndEnabled) Call(b, m);
            }
        }

        static void RunCoroutines(int phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) c.Stop();
                else if (c.Ready(phase)) c.Step();
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.repeat < 0f || i.owner.destroyed) invokes.Remove(i); else i.at += i.repeat;
                if (i.owner.destroyed) continue;
                var m = Messages.Find(i.owner.GetType(), i.method, typeof(MonoBehaviour));
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, m);
            }
        }

        internal static void Register(GameObject go) => gameObjects.Add(go);

        // Every object the engine knows: GameObjects with their components, ScriptableObjects; scene objects only
        // (active ones) unless includeAll.
        internal static IEnumerable<Object> LiveObjects(bool includeAll)
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (go.destroyed || !(includeAll || go.activeInHierarchy)) continue;
                yield return go;
                foreach (var c in go.components.ToArray()) yield return c;
            }
            foreach (var so in scriptables.ToArray()) if (!so.destroyed) yield return so;
        }

        // Awake (once, when its GameObject is first active) and OnEnable of a component just added or activated.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                pendingStart.Add(b);
                Call(b, b.Msgs.Awake);
            }
            Refresh(b);
        }

        // Sends OnEnable/OnDisable when a behaviour's enabled-and-active state changed.
        internal static void Refresh(MonoBehaviour b)
        {
            if (!b.awoken || b.destroyed) return;
            bool on = b.isActiveAndEnabled;
            if (on == b.live) return;
            b.live = on;
            Call(b, on ? b.Msgs.OnEnable : b.Msgs.OnDisable);
        }

        // A GameObject's activeInHierarchy flipped: wake or disable its hierarchy; deactivation stops coroutines.
        internal static void ActiveChanged(GameObject go)
        {
            bool on = go.activeInHierarchy;
            ActiveChangedTree(go, on);
            if (!on) foreach (var c in coroutines) if (!c.done && !(c.owner.go != null && c.owner.go.activeInHierarchy)) c.Stop();
        }
        static void ActiveChangedTree(GameObject go, bool on)
        {
            if (go.destroyed || go.activeInHierarchy != on) return;
            foreach (var c in go.components.ToArray())
                if (on) Wake(c); else if (c is MonoBehaviour b) Refresh(b);
            foreach (var child in go.transform.Cast<Transform>().ToArray())
                if (child.gameObject.activeSelf) ActiveChangedTree(child.gameObject, on);
        }

        internal static void WakeAsset(ScriptableObject so)
        {
            scriptables.Add(so);
            var m = Messages.Of(so.GetType());
            Call(so, m.Awake);
            Call(so, m.OnEnable);
        }

        internal static void QueueDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                    var scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
                    foreach (var b in scripts) if (b.live) { b.live = false; Call(b, b.Msgs.OnDisable); }
                    foreach (var b in scripts) if (b.awoken && !b.destroyed) Call(b, b.Msgs.OnDestroy);
                    go.transform.Detach();
                    foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.live) { mb.live = false; Call(mb, mb.Msgs.OnDisable); }
                        if (mb.awoken) Call(mb, mb.Msgs.OnDestroy);
                    }
                    c.go?.components.Remove(c);
                    c.destroyed = true;
                    break;
                case ScriptableObject so:
                    var m = Messages.Of(so.GetType());
                    Call(so, m.OnDisable);
                    Call(so, m.OnDestroy);
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        internal static void SendApplicationQuit()
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, b.Msgs.OnApplicationQuit);
        }

        // Scene wiring that the missing scenes would have done: serialized fields left null get blank values (also
        // in the plain elements of a serialized list or array).
        // A placeholder component is wired too, up to 3 levels below the component the game added; below that
        // only its plain data is (Unity never leaves a serialized string, array, list or plain class null).
        [ThreadStatic] static int fillDepth;
        internal static void Fill(Component c)
        {
            int outer = fillDepth;
            fillDepth = c.wireDepth + 1;
            try { FillFields(c, c.wireDepth >= 3 ? null : c.gameObject, 0); }
            finally { fillDepth = outer; }
        }
        static void FillFields(object target, GameObject owner, int depth)
        {
            foreach (var f in UnitySerialization.Fields(target.GetType()))
            {
                var value = f.GetValue(target);
                if (value is IList list && depth < 3) FillElements(list, owner, depth + 1);
                if (!(value is null)) continue;
                var v = Placeholder(f.FieldType, f.Name, owner, depth);
                if (v != null) f.SetValue(target, v);
            }
        }
        static void FillElements(IList list, GameObject owner, int depth)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var e = list[i];
                if (e == null || e is Object || e is string || e.GetType().IsPrimitive || e.GetType().IsEnum || UnitySerialization.IsEngineType(e.GetType())) continue;
                FillFields(e, owner, depth);
                list[i] = e;
            }
        }
        static object Placeholder(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsValueType) return null;
            if (typeof(Object).IsAssignableFrom(t)) return owner == null ? null : PlaceholderObject(t, name, owner);
            if (depth >= 3) return null;
            object plain = UnitySerialization.New(t);
            if (plain != null) FillFields(plain, owner, depth + 1);
            return plain;
        }

        // A blank object of an engine type: a child GameObject (with the component), a ScriptableObject, or an art object.
        internal static Object PlaceholderObject(Type t, string name, GameObject owner)
        {
            if (t.IsAbstract || t == typeof(Object)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (owner == null) return null;
                var child = GameObject.CreateDetached(name);
                child.transform.SetParentRaw(owner.transform);
                if (t == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
                var c = child.AddQuiet(t);
                if (c == null) return null;
                c.wireDepth = fillDepth;
                Fill(c);
                if (child.activeInHierarchy) Wake(c);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) { var so = ScriptableObject.CreateInstance(t); so.name = name; return so; }
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static object Call(Object target, MethodInfo m)
        {
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // The message methods of a script type, found once by reflection (any access level, inherited too).
        internal sealed class Messages
        {
            static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
            internal readonly MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;

            Messages(Type t)
            {
                Type stop = typeof(ScriptableObject).IsAssignableFrom(t) ? typeof(ScriptableObject) : typeof(MonoBehaviour);
                Awake = Find(t, "Awake", stop); OnEnable = Find(t, "OnEnable", stop); Start = Find(t, "Start", stop);
                Update = Find(t, "Update", stop); LateUpdate = Find(t, "LateUpdate", stop); FixedUpdate = Find(t, "FixedUpdate", stop);
                OnDisable = Find(t, "OnDisable", stop); OnDestroy = Find(t, "OnDestroy", stop); OnApplicationQuit = Find(t, "OnApplicationQuit", stop);
            }

            internal static Messages Of(Type t)
            {
                lock (cache)
                {
                    if (!cache.TryGetValue(t, out var m)) cache[t] = m = new Messages(t);
                    return m;
                }
            }

            internal static MethodInfo Find(Type t, string name, Type stop)
            {
                for (; t != null && t != stop; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0) return m;
                return null;
            }
        }
    }
}
