// Stands in for UnityEngine.Gizmos: editor drawing; draws nothing here.
namespace UnityEngine {
    public static class Gizmos {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
