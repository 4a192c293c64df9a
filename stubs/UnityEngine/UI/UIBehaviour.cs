// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the base of the UI and event-system components.
namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
        // Enabled and on an active object.
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
