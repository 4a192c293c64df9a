// Stand-in for Unity's Canvas: the root of a UI; its camera maps the UI's world positions to the screen.
namespace UnityEngine {
    public sealed class Canvas : Behaviour {
        // The camera that shows this UI (screen space - camera). Null: an overlay, where world positions are screen pixels.
        public Camera worldCamera;
        // Canvases with a higher order are drawn on top and hit first.
        public int sortingOrder;

        // The outermost canvas this one sits in (itself when it has no parent canvas).
        public Canvas rootCanvas {
            get {
                Canvas[] all = GetComponentsInParent<Canvas>();
                return all.Length > 0 ? all[all.Length - 1] : this;
            }
        }
    }
}
