// Stand-in for Unity's RaycastHit2D: the result of a 2D physics query; a miss has a null collider.
namespace UnityEngine {
    public struct RaycastHit2D {
        private Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, Vector2 centroid) {
            m_Collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.centroid = centroid;
        }

        public Collider2D collider { get { return m_Collider; } }
        // Where the query met the collider's box.
        public Vector2 point { get; private set; }
        public Vector2 normal { get; private set; }
        public float distance { get; private set; }
        // Where the cast shape's centre was at the hit (the point itself for a ray).
        public Vector2 centroid { get; private set; }

        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }
}
