// Stand-in for Unity's BaseInputModule (UnityEngine.EventSystems): turns input into events; its EventSystem calls
// Process once a frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public abstract class BaseInputModule : UIBehaviour {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        // The event system on the same object.
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        // The first result with an object, else an empty result.
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates) {
            foreach (RaycastResult r in candidates) {
                if (r.gameObject != null) return r;
            }
            return new RaycastResult();
        }
    }
}
