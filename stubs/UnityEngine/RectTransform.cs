// Stands in for UnityEngine.RectTransform: a Transform with a rectangle laid out by anchors, pivot and size
// inside its parent's rectangle (UI layout). localPosition holds the pivot, as in Unity.
namespace UnityEngine {
    public sealed class RectTransform : Transform {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

        RectTransform() { }

        // The parent's rectangle in the parent's local space (zero-sized at its pivot if it has none).
        Rect ParentRect {
            get {
                RectTransform p = m_parent as RectTransform;
                return ReferenceEquals(p, null) ? new Rect(0f, 0f, 0f, 0f) : p.rect;
            }
        }

        // The point the anchors fix in the parent, which anchoredPosition is measured from.
        Vector2 AnchorReference {
            get {
                Rect pr = ParentRect;
                Vector2 min = pr.min + Vector2.Scale(pr.size, m_anchorMin);
                Vector2 max = pr.min + Vector2.Scale(pr.size, m_anchorMax);
                return new Vector2(min.x + (max.x - min.x) * m_pivot.x, min.y + (max.y - min.y) * m_pivot.y);
            }
        }

        public Vector2 anchorMin { get { return m_anchorMin; } set { Keep(() => m_anchorMin = value); } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { Keep(() => m_anchorMax = value); } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

        // Changes a layout value while keeping anchoredPosition.
        void Keep(System.Action change) {
            Vector2 ap = anchoredPosition;
            change();
            anchoredPosition = ap;
        }

        public Vector2 anchoredPosition {
            get { return (Vector2)m_localPosition - AnchorReference; }
            set {
                Vector2 p = AnchorReference + value;
                m_localPosition = new Vector3(p.x, p.y, m_localPosition.z);
            }
        }

        Vector2 AnchorSpan {
            get { Rect pr = ParentRect; return Vector2.Scale(pr.size, m_anchorMax - m_anchorMin); }
        }

        // The rectangle in local space, relative to the pivot.
        public Rect rect {
            get {
                Vector2 size = AnchorSpan + m_sizeDelta;
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin {
            get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set {
                Vector2 offsetMaxOld = offsetMax;
                SetOffsets(value, offsetMaxOld);
            }
        }

        public Vector2 offsetMax {
            get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set {
                Vector2 offsetMinOld = offsetMin;
                SetOffsets(offsetMinOld, value);
            }
        }

        void SetOffsets(Vector2 min, Vector2 max) {
            m_sizeDelta = max - min;
            anchoredPosition = min + Vector2.Scale(m_sizeDelta, m_pivot);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            int i = (int)axis;
            Vector2 ap = anchoredPosition;
            Vector2 sd = m_sizeDelta;
            sd[i] = size - AnchorSpan[i];
            m_sizeDelta = sd;
            anchoredPosition = ap;
        }

        // The four corners of the rectangle in world space: bottom-left, top-left, top-right, bottom-right.
        public void GetWorldCorners(Vector3[] fourCornersArray) {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal override void CopyFrom(Transform src) {
            base.CopyFrom(src);
            if (src is RectTransform r) {
                m_anchorMin = r.m_anchorMin;
                m_anchorMax = r.m_anchorMax;
                m_pivot = r.m_pivot;
                m_sizeDelta = r.m_sizeDelta;
            }
        }
    }
}
