// Stand-in for Unity's Collider2D: a 2D shape that physics queries and contacts see as its world axis-aligned box.
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        private Vector2 m_Offset;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        // The body this collider moves with: one on its own object or the nearest parent.
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds {
            get {
                Vector2 min, max;
                GetWorldBox(out min, out max);
                return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, transform.position.z),
                    new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        // The shape's size in the object's local space (a point for the base class).
        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        // The world axis-aligned box around the shape (offset and size taken through the transform, so scale,
        // rotation and parents count).
        internal void GetWorldBox(out Vector2 min, out Vector2 max) {
            Vector2 half = LocalSize * 0.5f;
            Transform t = transform;
            min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 4; i++) {
                Vector3 local = new Vector3(m_Offset.x + (i < 2 ? -half.x : half.x), m_Offset.y + (i % 2 == 0 ? -half.y : half.y), 0f);
                Vector3 w = t.TransformPoint(local);
                min = Vector2.Min(min, w);
                max = Vector2.Max(max, w);
            }
        }

        // The enabled colliders on active scene objects whose layer is in the mask.
        internal static List<Collider2D> Live(int layerMask) {
            var res = new List<Collider2D>();
            foreach (object o in Engine.FindLive(typeof(Collider2D))) {
                Collider2D c = (Collider2D)o;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) res.Add(c);
            }
            return res;
        }
    }
}
