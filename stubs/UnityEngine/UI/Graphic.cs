// Stand-in for Unity's Graphic (UnityEngine.UI): a drawable UI element; it draws nothing, but it has a colour and a
// screen rectangle that the event system's raycast tests.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        // Whether the event system's raycast can hit it.
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The nearest canvas it sits in, or null (a graphic outside any canvas is not shown).
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        // Its rectangle on the screen: the RectTransform's world corners through the root canvas's camera
        // (for an overlay canvas the world corners are screen pixels). distance is from that camera (0 for an overlay).
        internal Rect GetScreenRect(out float distance) {
            distance = 0f;
            RectTransform rt = rectTransform;
            Canvas c = canvas;
            if (rt == null || c == null) return new Rect(0f, 0f, 0f, 0f);
            Camera cam = c.rootCanvas.worldCamera;
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            Vector2 min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            Vector2 max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            foreach (Vector3 w in corners) {
                Vector3 s = cam != null ? cam.WorldToScreenPoint(w) : w;
                min = Vector2.Min(min, s);
                max = Vector2.Max(max, s);
            }
            if (cam != null) distance = cam.WorldToScreenPoint(rt.position).z;
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }
}
