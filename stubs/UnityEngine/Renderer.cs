// Stands in for UnityEngine.Renderer: keeps whether and in which order it would draw; draws nothing.
namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }
}
