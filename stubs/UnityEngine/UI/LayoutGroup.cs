// Stand-in for Unity's LayoutGroup and GridLayoutGroup (UnityEngine.UI): the grid places its active children in
// cells, row by row from the top left, inside its padding.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class LayoutGroup : UIBehaviour {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value ?? new RectOffset(); } }
    }

    public class GridLayoutGroup : LayoutGroup {
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        // Lays the children out once a frame, after the scripts moved things (Unity rebuilds layouts before drawing).
        void LateUpdate() {
            RectTransform own = transform as RectTransform;
            if (own == null) return;
            var children = new List<RectTransform>();
            foreach (Transform child in transform) {
                if (child.gameObject.activeSelf && child is RectTransform rt) children.Add(rt);
            }
            float width = own.rect.width - padding.left - padding.right;
            int columns = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x) / (m_CellSize.x + m_Spacing.x)));
            for (int i = 0; i < children.Count; i++) {
                RectTransform rt = children[i];
                int col = i % columns, row = i / columns;
                rt.anchorMin = new Vector2(0f, 1f);
                rt.anchorMax = new Vector2(0f, 1f);
                rt.sizeDelta = m_CellSize;
                rt.anchoredPosition = new Vector2(
                    padding.left + col * (m_CellSize.x + m_Spacing.x) + m_CellSize.x * rt.pivot.x,
                    -(padding.top + row * (m_CellSize.y + m_Spacing.y) + m_CellSize.y * (1f - rt.pivot.y)));
            }
        }
    }
}
