// Stand-in for the Unity engine's UnityEngine.Transform and RectTransform: a real parent/child hierarchy with
// local and world position, rotation and scale. Every GameObject's transform here is a RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform par;
        readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public bool hasChanged { get; set; } = true;
        public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
        public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
        public Vector3 position
        {
            get => par == null ? lp : par.TransformPoint(lp);
            set => localPosition = par == null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.rotation = rotation; this.position = position; }
        internal Vector3 lossyScale => par == null ? ls : Mul(par.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Matrix4x4 localToWorldMatrix => Columns(TransformVector(Vector3.right), TransformVector(Vector3.up), TransformVector(Vector3.forward), position);
        public Matrix4x4 worldToLocalMatrix => Columns(InverseTransformVector(Vector3.right), InverseTransformVector(Vector3.up), InverseTransformVector(Vector3.forward), InverseTransformPoint(Vector3.zero));
        static Matrix4x4 Columns(Vector3 x, Vector3 y, Vector3 z, Vector3 t)
        {
            var m = Matrix4x4.identity;
            m.SetColumn(0, x); m.SetColumn(1, y); m.SetColumn(2, z);
            m.SetColumn(3, new Vector4(t.x, t.y, t.z, 1f));
            return m;
        }

        public Vector3 TransformPoint(Vector3 p) { var w = lr * Mul(ls, p) + lp; return par == null ? w : par.TransformPoint(w); }
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(lr) * ((par == null ? p : par.InverseTransformPoint(p)) - lp), ls);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        internal Vector3 TransformVector(Vector3 v) { var w = lr * Mul(ls, v); return par == null ? w : par.TransformVector(w); }
        internal Vector3 InverseTransformVector(Vector3 v) => Div(Quaternion.Inverse(lr) * (par == null ? v : par.InverseTransformVector(v)), ls);
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);
        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }

        /// <summary>
        /// Unlike Unity, this stub logs no warning when a RectTransform's parent is set through
        /// this property.
        /// </summary>
        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.par) if (t == p) return true; return false; }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }
        /// <summary>
        /// A root gives 0 here and SetSiblingIndex ignores it. Unity orders root objects among the
        /// roots of their scene.
        /// </summary>
        public int GetSiblingIndex() => par == null ? 0 : par.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (par == null) return;
            par.children.Remove(this);
            par.children.Insert(System.Math.Max(0, System.Math.Min(index, par.children.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't make '" + name + "' a child of itself or of its own child."); return; }
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays) { position = wp; rotation = wr; localScale = par == null ? wsc : Div(wsc, par.lossyScale); }
            if (was != gameObject.activeInHierarchy) EngineLoop.ActiveChanged(gameObject);
        }
        internal void SetParentRaw(Transform p)
        {
            if (par != null)
            {
                if (p == null) gameObject.ownScene = root.gameObject.ownScene; // a new root stays in the scene it was in
                par.children.Remove(this);
            }
            par = p;
            p?.children.Add(this);
            hasChanged = true;
        }
        internal void Detach() { par?.children.Remove(this); par = null; }

        internal virtual void CopyFrom(Transform src) { lp = src.lp; lr = src.lr; ls = src.ls; }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        internal RectTransform() { }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Only the local x and y in this stub, whatever the anchors and pivot. Unity measures it
        /// from the anchor reference point to the pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parent is RectTransform p)
                {
                    Vector2 ps = p.rect.size;
                    size = new Vector2(size.x + ps.x * (anchorMax.x - anchorMin.x), size.y + ps.y * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta, extra = rect.size - s;
            if (axis == Axis.Horizontal) s.x = size - extra.x; else s.y = size - extra.y;
            sizeDelta = s;
        }
        /// <summary>
        /// A null array or one shorter than four throws in this stub. Unity logs an error and
        /// returns.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y));
            corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
            corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }
}
