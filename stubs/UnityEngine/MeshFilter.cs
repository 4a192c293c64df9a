// Stands in for UnityEngine.MeshFilter: holds the mesh of an object; `mesh` gives this filter its own copy, as in Unity.
namespace UnityEngine {
    public sealed class MeshFilter : Component {
        Mesh m_sharedMesh;
        bool ownsMesh;

        public Mesh sharedMesh {
            get { return m_sharedMesh; }
            set { m_sharedMesh = value; ownsMesh = false; }
        }

        public Mesh mesh {
            get {
                if (m_sharedMesh == null) { m_sharedMesh = new Mesh(); ownsMesh = true; }
                else if (!ownsMesh) { m_sharedMesh = Instantiate(m_sharedMesh); ownsMesh = true; }
                return m_sharedMesh;
            }
            set { m_sharedMesh = value; ownsMesh = true; }
        }
    }
}
