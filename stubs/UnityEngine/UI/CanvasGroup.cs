// Stand-in for Unity's CanvasGroup: alpha, interactable and blocksRaycasts for a UI object and everything under it.
namespace UnityEngine {
    public sealed class CanvasGroup : Behaviour {
        private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        // False: the selectables under it cannot be used.
        public bool interactable = true;
        // False: the graphics under it are not hit by event-system raycasts.
        public bool blocksRaycasts = true;

        // Whether every enabled group on the object or its parents allows the flag.
        internal static bool AllAllow(Component c, bool blocks) {
            foreach (CanvasGroup g in c.GetComponentsInParent<CanvasGroup>()) {
                if (g.enabled && !(blocks ? g.blocksRaycasts : g.interactable)) return false;
            }
            return true;
        }
    }
}
