// Stands in for UnityEngine.LineRenderer: keeps its points; draws nothing.
namespace UnityEngine {
    public sealed class LineRenderer : Renderer {
        Vector3[] points = new Vector3[0];

        public int positionCount {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value < 0 ? 0 : value); }
        }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }
}
