// Stand-in for Unity's AbstractEventData and BaseEventData (UnityEngine.EventSystems): the data every event carries.
namespace UnityEngine.EventSystems {
    public abstract class AbstractEventData {
        protected bool m_Used;

        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    /// <summary>
    /// Unlike Unity's, this stub has no currentInputModule or selectedObject.
    /// </summary>
    public class BaseEventData : AbstractEventData {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) {
            m_EventSystem = eventSystem;
        }

        public EventSystem eventSystem { get { return m_EventSystem; } }
    }
}
