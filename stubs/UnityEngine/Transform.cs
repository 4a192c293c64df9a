// Stands in for UnityEngine.Transform: position, rotation and scale of an object, local to its parent, and the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        protected Transform() { }

        // ---- hierarchy ----

        public Transform parent {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root {
            get { Transform t = this; while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent; return t; }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform p, bool worldPositionStays) {
            if (ReferenceEquals(p, m_parent)) return;
            if (!ReferenceEquals(p, null) && p.IsChildOf(this)) {
                Debug.LogError("Cannot parent " + name + " under its own child " + p.name);
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = m_gameObject.activeInHierarchy;
            if (!ReferenceEquals(m_parent, null)) m_parent.m_children.Remove(this);
            m_parent = p;
            if (!ReferenceEquals(p, null)) p.m_children.Add(this);
            if (worldPositionStays) {
                rotation = rot;
                position = pos;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = m_gameObject.activeInHierarchy;
            if (wasActive != nowActive) {
                if (nowActive) Engine.Activate(m_gameObject);
                else Engine.Deactivate(m_gameObject);
            }
        }

        public void DetachChildren() {
            foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
        }

        public bool IsChildOf(Transform parent) {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.m_parent) {
                if (ReferenceEquals(t, parent)) return true;
            }
            return false;
        }

        // A descendant by name or "a/b" path.
        public Transform Find(string n) {
            Transform cur = this;
            foreach (string part in n.Split('/')) {
                Transform next = null;
                foreach (Transform c in cur.m_children) {
                    if (c.name == part) { next = c; break; }
                }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        /// <summary>
        /// A root object gives 0 here, while in Unity it gives its place among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() {
            return ReferenceEquals(m_parent, null) ? 0 : m_parent.m_children.IndexOf(this);
        }



        // ---- local values ----

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 localEulerAngles {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation, while Unity derives lossyScale
        /// from the world matrix, so a rotated parent with non-uniform scale gives other values
        /// there.
        /// </summary>
        public Vector3 lossyScale {
            get { return ReferenceEquals(m_parent, null) ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        // ---- conversions ----

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 local = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
            return ReferenceEquals(m_parent, null) ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 inParent = ReferenceEquals(m_parent, null) ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // ---- motion ----

        public void Rotate(Vector3 eulers) { m_localRotation = m_localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        // Rotates around an axis given in local space (Space.Self), as Unity's default.
        public void Rotate(Vector3 axis, float angle) { m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        // Copies this transform's state into a replacement of another kind (Transform -> RectTransform) and swaps it in.
        internal void ReplaceWith(Transform t) {
            t.m_gameObject = m_gameObject;
            t.m_parent = m_parent;
            t.m_localPosition = m_localPosition;
            t.m_localRotation = m_localRotation;
            t.m_localScale = m_localScale;
            t.m_children.AddRange(m_children);
            foreach (Transform c in m_children) c.m_parent = t;
            if (!ReferenceEquals(m_parent, null)) {
                int i = m_parent.m_children.IndexOf(this);
                m_parent.m_children[i] = t;
            }
            List<Component> comps = m_gameObject.m_components;
            comps[comps.IndexOf(this)] = t;
            m_gameObject.m_transform = t;
            m_children.Clear();
            m_destroyed = true;
        }

        internal virtual void CopyFrom(Transform src) {
            m_localPosition = src.m_localPosition;
            m_localRotation = src.m_localRotation;
            m_localScale = src.m_localScale;
        }
    }
}
