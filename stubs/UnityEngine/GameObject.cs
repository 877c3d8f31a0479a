// Stand-in for the Unity engine's UnityEngine.GameObject: a named node of the hierarchy holding components,
// with its own and its hierarchy's activation and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData ownScene; // scene of a root object; null for an asset (a prefab), which is in no scene
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManager.SceneForNew()) { }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
        GameObject(string name, SceneData scene)
        {
            base.name = name;
            ownScene = scene;
            // Every GameObject gets a RectTransform here, while in Unity a new GameObject gets a
            // plain Transform.
            Attach(new RectTransform());
            EngineLoop.Register(this);
        }
        internal static GameObject CreateDetached(string name) => new GameObject(name, (SceneData)null);

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene => new Scene(Root.ownScene);
        internal GameObject Root => transform.root.gameObject;

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null ? ownScene != null : transform.parent.gameObject.activeInHierarchy);
        internal bool ActiveChain => active && (transform.parent == null || transform.parent.gameObject.ActiveChain);
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this);
        }
        internal void CopyStateFrom(GameObject src) { active = src.active; layer = src.layer; isStatic = src.isStatic; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddQuiet(type);
            if (c == null || c is Transform) return c;
            EngineLoop.Fill(c);
            if (activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }
        internal Component AddQuiet(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Can't add component of type " + type.Name + "."); return null; }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform t) transform = t;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform child in transform) child.gameObject.Collect(list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.ActiveChain) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }
}
