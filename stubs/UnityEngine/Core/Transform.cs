// Part of the stand-in for the Unity engine: Transform and RectTransform (hierarchy and parent-child composition).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        /// <summary>
        /// Enumerates a copy of the child list, so children reparented inside a foreach are all
        /// still visited; Unity's enumerator walks the live child indices, where moving children
        /// out during the loop skips some of them.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't set a transform's parent to its own child."); return; }
            GameObject go = m_GameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(p);
            if (worldPositionStays) SetWorld(pos, rot, scale);
            go.ActiveChanged(was);
        }

        // Puts this transform at a world position, rotation and scale, under the parent it has.
        internal void SetWorld(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            position = pos;
            rotation = rot;
            Vector3 ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
            m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        internal void SetParentRaw(Transform p)
        {
            int scene = root.m_GameObject.m_Scene;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this); else m_GameObject.m_Scene = scene;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.m_Children) if (c.m_GameObject.name == part && !c.m_Destroyed) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        /// <summary>
        /// A root object gives 0 here, while Unity gives its place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // Setting the index of a root object does nothing in this stub; in Unity it reorders
            // the scene's root objects.
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // ---- local values ----
        public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        // ---- world values ----
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotations; Unity's lossyScale comes from
        /// the whole world matrix, so a rotated parent with unequal scales gives other values
        /// there.
        /// </summary>
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? q : m_Parent.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(m_LocalRotation) * (p - localPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        // ---- movement ----
        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space relativeTo) { RotateBy(Quaternion.Euler(euler), relativeTo); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { RotateBy(Quaternion.AngleAxis(angle, axis), relativeTo); }
        void RotateBy(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // Turns this plain Transform into a RectTransform (AddComponent<RectTransform>), keeping its place.
        internal void BecomeRect()
        {
            var r = new RectTransform();
            r.m_GameObject = m_GameObject;
            r.CopyFrom(this);
            r.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = r;
            r.m_Children = m_Children;
            foreach (var c in m_Children) c.m_Parent = r;
            m_Children = new List<Transform>();
            m_Parent = null;
            var comps = m_GameObject.m_Components;
            comps[comps.IndexOf(this)] = r;
            m_GameObject.m_Transform = r;
            m_Destroyed = true;
        }

        internal virtual void CopyFrom(Transform t)
        {
            m_LocalPosition = t.m_LocalPosition;
            m_LocalRotation = t.m_LocalRotation;
            m_LocalScale = t.m_LocalScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }

        Rect ParentRect { get { return m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }
        Vector2 Size
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + sizeDelta.x, pr.height * (m_AnchorMax.y - m_AnchorMin.y) + sizeDelta.y);
            }
        }
        // The point of the parent's rect that anchoredPosition is measured from.
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * pivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 r = AnchorReference; return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, m_LocalPosition.z); }
            set { Vector2 r = AnchorReference; anchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_LocalPosition = value; }
        }

        public Rect rect { get { Vector2 s = Size; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            Vector2 sd = sizeDelta;
            if (axis == Axis.Horizontal) sd.x = size - pr.width * (m_AnchorMax.x - m_AnchorMin.x);
            else sd.y = size - pr.height * (m_AnchorMax.y - m_AnchorMin.y);
            sizeDelta = sd;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax;
                anchoredPosition = r.anchoredPosition; sizeDelta = r.sizeDelta; pivot = r.pivot;
            }
        }
    }
}
