// Stands in for UnityEngine.Object: the root of engine objects, with Unity's "destroyed equals null" rule,
// Instantiate, deferred Destroy, DontDestroyOnLoad and FindObject(s)OfType over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        static int nextInstanceId = 1;

        internal bool m_destroyed;
        internal string m_name = "";
        /// <summary>
        /// Ids start at 1 and rise with each new object. Unity gives negative ids to objects
        /// created at run time, so the sign of an id tells nothing here.
        /// </summary>
        internal int instanceId = nextInstanceId++;

        internal static int NewInstanceId() { return nextInstanceId++; }

        public string name {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value ?? ""; }

        public int GetInstanceID() { return instanceId; }

        internal static bool IsAlive(Object o) {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y) {
            bool xNull = !IsAlive(x), yNull = !IsAlive(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        /// <summary>
        /// Two distinct destroyed objects are unequal here, although == calls them equal. Unity's
        /// Equals compares as == does, so there they are equal.
        /// </summary>
        public override bool Equals(object other) {
            if (other == null) return !IsAlive(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) {
            return ObjectCloner.Clone(original, null, false, Vector3.zero, Quaternion.identity, false);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return ObjectCloner.Clone(original, null, true, position, rotation, false);
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)ObjectCloner.Clone(original, null, false, Vector3.zero, Quaternion.identity, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)ObjectCloner.Clone(original, null, true, position, rotation, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            return (T)ObjectCloner.Clone(original, parent, true, position, rotation, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            return (T)ObjectCloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object {
            return (T)ObjectCloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace);
        }

        // ---- Destroy ----

        // Destroys the object at the end of the current frame (OnDisable/OnDestroy are sent then).
        public static void Destroy(Object obj) {
            if (!IsAlive(obj)) return;
            Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) {
            if (!IsAlive(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
            if (!IsAlive(go)) return;
            go.transform.root.gameObject.m_keepOnLoad = true;
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type) {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Live objects of the type (class, base class or interface) on active game objects, as a real T[].
        public static Object[] FindObjectsOfType(Type type) {
            List<object> found = Engine.FindLive(type);
            if (typeof(Object).IsAssignableFrom(type)) {
                Array arr = Array.CreateInstance(type, found.Count);
                for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
                return (Object[])arr;
            }
            Object[] res = new Object[found.Count];
            for (int i = 0; i < found.Count; i++) res[i] = (Object)found[i];
            return res;
        }

        public static T FindObjectOfType<T>() where T : Object {
            List<object> found = Engine.FindLive(typeof(T));
            return found.Count > 0 ? (T)found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<object> found = Engine.FindLive(typeof(T));
            T[] res = new T[found.Count];
            for (int i = 0; i < found.Count; i++) res[i] = (T)found[i];
            return res;
        }
    }
}
