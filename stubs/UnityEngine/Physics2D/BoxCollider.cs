// Stand-in for Unity's 3D BoxCollider: keeps its size; no 3D physics runs.
namespace UnityEngine {
    public sealed class BoxCollider : Component {
        private Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }
}
