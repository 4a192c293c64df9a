// Stand-in for Unity's BoxCollider2D: a rectangle (size around offset, in local space) for the 2D physics stand-in.
namespace UnityEngine {
    public sealed class BoxCollider2D : Collider2D {
        private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2 LocalSize { get { return m_Size; } }
    }
}
