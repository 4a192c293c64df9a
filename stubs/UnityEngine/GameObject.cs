// Stands in for UnityEngine.GameObject: a named, tagged, layered node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;  // DontDestroyOnLoad (set on the root)
        internal bool m_isAsset;     // registered with Resources: a prefab, outside the scene
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, (Type[])null) { }

        public GameObject(string name, params Type[] components) {
            m_name = name ?? "";
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            CreateTransform(rect ? typeof(RectTransform) : typeof(Transform));
            Engine.RegisterGameObject(this);
            if (components != null) {
                foreach (Type t in components) {
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool clone) {
            m_name = name ?? "";
            CreateTransform(transformType);
            Engine.RegisterGameObject(this);
        }

        void CreateTransform(Type transformType) {
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_gameObject = this;
            m_transform = t;
            m_components.Add(t);
        }

        // Part of a registered prefab (outside the scene): it or an ancestor was registered with Resources.
        internal bool IsAsset {
            get {
                for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent) {
                    if (t.m_gameObject.m_isAsset) return true;
                }
                return false;
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }

        public string tag {
            get { return m_tag; }
            // Any string is stored here, and null becomes "Untagged". Unity refuses a tag that is
            // not defined in the project's tag list.
            set { m_tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and reports an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// This is a plain string comparison that gives false for an unknown tag. Unity also
        /// reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_tag == tag; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy {
            get {
                if (!m_activeSelf) return false;
                Transform p = m_transform.m_parent;
                return ReferenceEquals(p, null) || p.m_gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            // Once the object is destroyed, the call is silently ignored. Unity throws a
            // MissingReferenceException when a destroyed object is used.
            if (m_activeSelf == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) {
            // Once the object is destroyed, this returns null. Unity throws a
            // MissingReferenceException there instead.
            if (m_destroyed) return null;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
                    if (t != null && t != componentType && GetComponent(t) == null) AddComponent(t);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) {
                if (componentType == typeof(RectTransform) && !(m_transform is RectTransform)) {
                    m_transform.ReplaceWith((RectTransform)Activator.CreateInstance(typeof(RectTransform), true));
                    return m_transform;
                }
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added.");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type) {
            foreach (Component c in m_components) {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() {
            foreach (Component c in m_components) {
                if (!c.m_destroyed && c is T t) return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>() {
            List<T> res = new List<T>();
            foreach (Component c in m_components) {
                if (!c.m_destroyed && c is T t) res.Add(t);
            }
            return res.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in m_transform.m_children) {
                T found = child.m_gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> res = new List<T>();
            CollectInChildren(res, includeInactive);
            return res.ToArray();
        }

        void CollectInChildren<T>(List<T> res, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return;
            res.AddRange(GetComponents<T>());
            foreach (Transform child in m_transform.m_children.ToArray()) {
                child.m_gameObject.CollectInChildren(res, includeInactive);
            }
        }

        public T GetComponentInParent<T>() {
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent) {
                if (!t.m_gameObject.activeInHierarchy) continue;
                T found = t.m_gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>() {
            List<T> res = new List<T>();
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent) {
                if (t.m_gameObject.activeInHierarchy) res.AddRange(t.m_gameObject.GetComponents<T>());
            }
            return res.ToArray();
        }

        // Calls the named method on every script of this object (any visibility), as Unity's SendMessage.
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value) {
            foreach (Component c in m_components.ToArray()) {
                if (c is MonoBehaviour mb && !mb.m_destroyed) {
                    if (value == null) Engine.CallMessage(mb, methodName);
                    else Engine.CallMessage(mb, methodName, value);
                }
            }
        }

        // ---- find ----

        // An active object by name, or by path "a/b/c" from a root object.
        public static GameObject Find(string name) {
            if (name == null) return null;
            if (name.Contains("/")) {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.LiveGameObjects()) {
                    if (go.m_transform.m_parent == null && go.name == rootName && go.activeInHierarchy) {
                        if (slash < 0) return go;
                        Transform t = go.m_transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveGameObjects()) {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }
}
