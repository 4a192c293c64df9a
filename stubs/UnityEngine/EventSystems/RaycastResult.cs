// Stand-in for Unity's RaycastResult (UnityEngine.EventSystems): one UI object under the pointer.
namespace UnityEngine.EventSystems {
    public struct RaycastResult {
        private GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
        // Distance from the UI camera to the graphic's plane (0 for an overlay canvas).
        public float distance;
        // Place in the raycast's result list, 0 = topmost.
        public int index;
        // Draw order within the canvases: higher is drawn later, on top.
        public int depth;
    }
}
