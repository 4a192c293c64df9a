// Stands in for Unity's object cloning behind Instantiate: copies a GameObject with its children and components,
// copying serialized fields (all fields for engine types) and pointing references inside the original at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are what Unity's serializer reads

namespace UnityEngine {
    internal static class ObjectCloner {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation, bool worldStays) {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (ReferenceEquals(srcGo, null) && original is Component comp) srcGo = comp.gameObject;
            if (ReferenceEquals(srcGo, null)) return ClonePlain(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.Suspend();
            try {
                GameObject root = CreateTree(srcGo, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map)) {
                    if (pair.Key is Component sc && !(sc is Transform)) CopyComponent(sc, (Component)pair.Value, map);
                }
                root.m_name = srcGo.name + "(Clone)";
                Transform rt = root.m_transform;
                if (setPose) {
                    if (!ReferenceEquals(parent, null)) rt.SetParent(parent, false);
                    rt.position = position;
                    rt.rotation = rotation;
                } else if (!ReferenceEquals(parent, null)) {
                    if (worldStays) {
                        rt.position = srcGo.transform.position;
                        rt.rotation = srcGo.transform.rotation;
                        rt.SetParent(parent, true);
                    } else {
                        rt.SetParent(parent, false);
                    }
                } else {
                    rt.position = srcGo.transform.position;
                    rt.rotation = srcGo.transform.rotation;
                }
                Engine.Activate(root);
            } finally {
                Engine.Resume();
            }
            return (Object)map[original];
        }

        // Creates the copies of the objects, transforms and components (fields not yet copied), filling the map.
        static GameObject CreateTree(GameObject src, Dictionary<object, object> map) {
            GameObject go = new GameObject(src.name, src.m_transform.GetType(), true);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_transform.CopyFrom(src.m_transform);
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            foreach (Component c in src.m_components) {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            // Registered with fields still unset: activation waits for Engine.Resume (parents before children).
            foreach (Component c in go.m_components) {
                if (!(c is Transform)) Engine.ComponentAdded(c);
            }
            foreach (Transform child in src.m_transform.m_children) {
                GameObject cg = CreateTree(child.m_gameObject, map);
                cg.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(cg.m_transform);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map) {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                CopyFields(t, src, dst, map);
            }
        }

        static bool IsEngineType(Type t) { return t.Assembly == engineAssembly; }

        static void CopyFields(Type declaring, object src, object dst, Dictionary<object, object> map) {
            bool engine = IsEngineType(declaring);
            foreach (FieldInfo f in declaring.GetFields(InstanceFields)) {
                if (f.IsLiteral) continue;
                if (!engine && !IsSerialized(f)) continue;
                object v = f.GetValue(src);
                f.SetValue(dst, CopyValue(v, engine, map));
            }
        }

        // Unity serializes public fields and [SerializeField] ones that are not [NonSerialized], readonly or unsupported.
        static bool IsSerialized(FieldInfo f) {
            if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (IsEngineType(t)) return !typeof(Delegate).IsAssignableFrom(t);
            // Jagged arrays and lists of lists or arrays pass this check. Unity's serializer skips
            // such nested containers, so in its copy the field keeps its initial value.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return IsMarkedSerializable(t);
        }

        static bool IsMarkedSerializable(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }

        static object CopyValue(object v, bool engine, Dictionary<object, object> map) {
            // A null field stays null. Unity's serializer has no null for a field of a plain
            // [Serializable] class, so its copy gets a new instance there.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type) return v;
            // Delegates held by engine types are carried over and rebound here. Unity copies only
            // serialized state, so listeners added at run time are not carried over to its clones.
            if (v is Delegate d) return engine ? Rebind(d, map) : null;
            // A plain object reached twice is copied once, so references that the original shares
            // stay shared in the copy. Without [SerializeReference], Unity's serializer writes
            // such objects inline, and its copy holds separate instances.
            if (!t.IsValueType && map.TryGetValue(v, out object seen)) return seen;
            if (v is Array arr) {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), engine, map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object e in (IList)v) copy.Add(CopyValue(e, engine, map));
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                // For a script's field, the original's own dictionary is returned, so original and
                // copy share it. Unity does not serialize dictionaries, so its copy keeps the
                // field's initial value.
                if (!engine) return v;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in (IDictionary)v) copy[CopyValue(e.Key, true, map)] = CopyValue(e.Value, true, map);
                return copy;
            }
            if (engine && t.IsGenericType && t.Namespace == "System.Collections.Generic" && v is IEnumerable items) {
                // An engine type's own set/queue/...: a fresh collection with the copied elements.
                Type elem = t.GetGenericArguments()[0];
                IList copied = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                foreach (object e in items) copied.Add(CopyValue(e, true, map));
                try {
                    object fresh = Activator.CreateInstance(t, copied);
                    map[v] = fresh;
                    return fresh;
                } catch (Exception) {
                    return v;
                }
            }
            bool deep = IsEngineType(t) || (IsMarkedSerializable(t) && !t.FullName.StartsWith("System."));
            if (!deep) return v;
            object dst = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = dst;
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType) {
                bool e = IsEngineType(bt) || engine;
                // Every field of a nested object is copied, including private, readonly and
                // [NonSerialized] ones. Unity applies its field rules at each level, so such
                // fields start from their initial values in its copy.
                foreach (FieldInfo f in bt.GetFields(InstanceFields)) {
                    if (f.IsLiteral) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(v), e, map));
                }
            }
            return dst;
        }

        // A listener bound to an object inside the original is bound to its copy instead.
        static Delegate Rebind(Delegate d, Dictionary<object, object> map) {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList()) {
                Delegate p = part;
                if (part.Target is Object o && map.TryGetValue(o, out object copy)) {
                    p = Delegate.CreateDelegate(part.GetType(), copy, part.Method, false) ?? part;
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }

        // Objects that are not game objects (Mesh, TextAsset, ...) are copied field by field.
        static Object ClonePlain(Object original) {
            Type t = original.GetType();
            // No constructor runs, so field initializers are skipped. Every field is then copied
            // with the engine rules whatever type declares it, whereas for a script type Unity
            // copies only serialized fields.
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(t);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) {
                foreach (FieldInfo f in bt.GetFields(InstanceFields)) {
                    if (f.IsLiteral) continue;
                    if (bt == typeof(Object)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(original), true, map));
                }
            }
            copy.instanceId = Object.NewInstanceId();
            copy.m_name = original.m_name + "(Clone)";
            return copy;
        }
    }
}
