// Stand-in for Unity's Selectable (UnityEngine.UI): the base of UI controls that can be used or greyed out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Selectable : UIBehaviour {
        private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Interactable, and no enabled CanvasGroup above it forbids interaction.
        public virtual bool IsInteractable() {
            return m_Interactable && CanvasGroup.AllAllow(this, false);
        }
    }
}
