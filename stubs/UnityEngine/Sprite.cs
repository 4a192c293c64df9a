// Stands in for UnityEngine.Sprite: a named image with a pixel rectangle and no pixels (missing art is a blank placeholder).
namespace UnityEngine {
    public sealed class Sprite : Object {
        public Sprite() { }
        public Sprite(string name) { m_name = name ?? ""; }

        public Rect rect { get; set; }
    }
}
