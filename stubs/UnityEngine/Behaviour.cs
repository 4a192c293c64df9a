// Stands in for UnityEngine.Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable follow).
namespace UnityEngine {
    public class Behaviour : Component {
        internal bool m_enabled = true;

        public bool enabled {
            get { return m_enabled; }
            set {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled {
            get { return m_enabled && !ReferenceEquals(m_gameObject, null) && m_gameObject.activeInHierarchy; }
        }
    }
}
