// Stands in for UnityEngine.Mesh: vertices, triangles and bounds kept as data; nothing is drawn.
namespace UnityEngine {
    public sealed class Mesh : Object {
        Vector3[] m_vertices = new Vector3[0];
        int[] m_triangles = new int[0];

        public Mesh() { }

        // Like Unity, the getter returns a copy and the setter stores a copy.
        public Vector3[] vertices {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles {
            get { return (int[])m_triangles.Clone(); }
            set { m_triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount { get { return m_vertices.Length; } }

        public Bounds bounds { get; set; }

        public void RecalculateBounds() {
            if (m_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }
    }
}
