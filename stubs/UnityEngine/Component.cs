// Stands in for UnityEngine.Component: something attached to a GameObject; forwards lookups to its object.
using System;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        /// <summary>
        /// Null for a component with no GameObject, which Unity never has; tag, CompareTag,
        /// SendMessage and the lookups below then throw NullReferenceException.
        /// </summary>
        public Transform transform { get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.transform; } }

        public string tag {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        internal override string GetName() { return ReferenceEquals(m_gameObject, null) ? m_name : m_gameObject.name; }
        internal override void SetName(string value) { if (ReferenceEquals(m_gameObject, null)) m_name = value; else m_gameObject.name = value; }

        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return m_gameObject.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
    }
}
