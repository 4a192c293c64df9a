// Stands in for UnityEngine.Mesh: vertices and bounds kept as data; nothing is drawn.
namespace UnityEngine {
    public sealed class Mesh : Object {
        Vector3[] m_vertices = new Vector3[0];

        public Mesh() { }

        // Like Unity, the getter returns a copy and the setter stores a copy.
        public Vector3[] vertices {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Bounds bounds { get; set; }
    }
}
