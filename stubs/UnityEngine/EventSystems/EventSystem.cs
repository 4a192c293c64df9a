// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): finds the UI under a screen point and ticks its
// input module each frame.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
    public class EventSystem : UIBehaviour {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        // The first enabled event system, or null.
        public static EventSystem current {
            get {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
        }

        protected virtual void OnEnable() { s_EventSystems.Add(this); }

        protected virtual void OnDisable() { s_EventSystems.Remove(this); }

        protected virtual void Update() {
            if (current != this) return;
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (module != null && module.IsActive()) module.Process();
        }

        // Clears the list, then fills it with the graphics under eventData.position, topmost first (index 0 on top).
        // A graphic counts when it is active and enabled, a raycast target, inside a canvas, not under a CanvasGroup that
        // blocks no raycasts, and its screen rectangle (see Graphic.GetScreenRect) holds the point. The topmost is the one
        // drawn last: the root canvas with the highest sortingOrder, then the later one in hierarchy order (a later root
        // object, a later sibling, a child over its parent).
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
            raycastResults.Clear();
            Vector2 point = eventData.position;
            var hits = new List<KeyValuePair<Graphic, float>>();
            foreach (object o in Engine.FindLive(typeof(Graphic))) {
                Graphic g = (Graphic)o;
                if (!g.IsActive() || !g.raycastTarget || g.canvas == null || !CanvasGroup.AllAllow(g, true)) continue;
                float distance;
                Rect r = g.GetScreenRect(out distance);
                if (point.x < r.xMin || point.x > r.xMax || point.y < r.yMin || point.y > r.yMax) continue;
                hits.Add(new KeyValuePair<Graphic, float>(g, distance));
            }
            if (hits.Count == 0) return;

            // Draw-order keys: the root canvas's sortingOrder, then the path of sibling indices from the root object.
            var rootOrder = new Dictionary<Transform, int>();
            int n = 0;
            foreach (GameObject go in Engine.LiveGameObjects()) {
                if (go.transform.parent == null) rootOrder[go.transform] = n++;
            }
            var keys = new Dictionary<Graphic, List<int>>();
            foreach (var h in hits) {
                var path = new List<int>();
                Transform t = h.Key.transform;
                for (; t.parent != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
                int root;
                path.Insert(0, rootOrder.TryGetValue(t, out root) ? root : 0);
                path.Insert(0, h.Key.canvas.rootCanvas.sortingOrder);
                keys[h.Key] = path;
            }
            hits.Sort((a, b) => -ComparePaths(keys[a.Key], keys[b.Key]));

            for (int i = 0; i < hits.Count; i++) {
                raycastResults.Add(new RaycastResult {
                    gameObject = hits[i].Key.gameObject,
                    distance = hits[i].Value,
                    index = i,
                    depth = hits.Count - 1 - i
                });
            }
        }

        // Lexicographic; a parent's path (a prefix) comes before its children's.
        private static int ComparePaths(List<int> a, List<int> b) {
            for (int i = 0; i < a.Count && i < b.Count; i++) {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
