// Part of the Unity engine stand-in (UnityEngine): Instantiate's copy of a hierarchy, with references into the original pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    internal static class Cloner {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_DeepCopy = new Dictionary<Type, bool>();
        private static readonly Dictionary<Type, bool> s_HasRefs = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation) {
            if (original == null) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if ((object)parent != null && parent.destroyed) {
                parent = null;
            }
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if ((object)sourceComponent != null) {
                sourceObject = sourceComponent.gameObject;
            }
            if ((object)sourceObject == null) {
                Object copy = original.MemberwiseCloneInternal();
                copy.ResetForClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject root = CopyTree(sourceObject, map, created);
            root.name = sourceObject.name + "(Clone)";

            Dictionary<object, object> copied = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject go in created) {
                foreach (Component c in go.components) {
                    RemapFields(c, c.GetType(), true, map, copied);
                }
            }

            Transform t = root.m_Transform;
            Transform source = sourceObject.m_Transform;
            if (hasPose) {
                t.AttachRaw(parent);
                t.position = position;
                t.rotation = rotation;
            } else if ((object)parent != null) {
                if (worldPositionStays) {
                    Vector3 worldPosition = source.position;
                    Quaternion worldRotation = source.rotation;
                    Vector3 worldScale = source.lossyScale;
                    t.AttachRaw(parent);
                    t.position = worldPosition;
                    t.rotation = worldRotation;
                    Vector3 ps = parent.lossyScale;
                    t.m_LocalScale = new Vector3(ps.x == 0f ? 0f : worldScale.x / ps.x, ps.y == 0f ? 0f : worldScale.y / ps.y, ps.z == 0f ? 0f : worldScale.z / ps.z);
                } else {
                    t.AttachRaw(parent);
                }
            } else {
                t.m_LocalPosition = source.position;
                t.m_LocalRotation = source.rotation;
                t.m_LocalScale = source.lossyScale;
            }
            root.SetSceneRecursive((object)parent != null ? parent.m_GameObject.m_Scene : SceneManager.s_Active);

            foreach (GameObject go in created) {
                World.RegisterGameObject(go);
                foreach (Component c in go.components) {
                    World.RegisterComponent(c);
                }
            }
            if (root.activeInHierarchy) {
                World.ActivateHierarchy(root);
            }
            if ((object)sourceComponent != null) {
                return (Object)map[sourceComponent];
            }
            return root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<GameObject> created) {
            GameObject go = GameObject.CreateBare(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_Tag = source.m_Tag;
            go.layer = source.layer;
            map[source] = go;
            created.Add(go);
            foreach (Component c in source.components) {
                // Every field is copied by MemberwiseClone, private and non-serialized ones
                // included. Unity's Instantiate copies only serialized fields, so in Unity such
                // fields of the clone start at their initializer values instead of the original's.
                Component copy = (Component)c.MemberwiseCloneInternal();
                copy.ResetForClone();
                copy.m_GameObject = go;
                go.components.Add(copy);
                Transform t = copy as Transform;
                if ((object)t != null) {
                    go.m_Transform = t;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children) {
                GameObject childCopy = CopyTree(child.m_GameObject, map, created);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        // The instance fields of a type and its bases; for components, those below the engine's own base classes.
        private static FieldInfo[] Fields(Type type, bool isComponent) {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                if (isComponent && (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))) {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(FieldFlags)) {
                    if (!f.IsLiteral && !f.IsStatic) {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        private static void RemapFields(object target, Type type, bool isComponent, Dictionary<object, object> map, Dictionary<object, object> copied) {
            foreach (FieldInfo f in Fields(type, isComponent)) {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || (ft.IsValueType && !HasRefs(ft))) {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null) {
                    continue;
                }
                object mapped = Remap(value, map, copied);
                if (ft.IsValueType || !ReferenceEquals(value, mapped)) {
                    f.SetValue(target, mapped);
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map, Dictionary<object, object> copied) {
            if (value == null) {
                return null;
            }
            Object engineObject = value as Object;
            if ((object)engineObject != null) {
                object inCopy;
                return map.TryGetValue(engineObject, out inCopy) ? inCopy : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Type) {
                return value;
            }
            // Delegate fields keep their listeners here. Unity does not serialize plain delegates
            // or events, so its clones don't carry them over.
            Delegate d = value as Delegate;
            if (d != null) {
                return RemapDelegate(d, map);
            }
            if (type.IsValueType) {
                if (HasRefs(type)) {
                    RemapFields(value, type, false, map, copied);
                }
                return value;
            }
            object done;
            // A reference object reached twice yields one copy, so fields that shared an object
            // still share its copy. Unity's serializer copies plain class fields by value, giving
            // each field its own object unless [SerializeReference] is used.
            if (copied.TryGetValue(value, out done)) {
                return done;
            }
            Array array = value as Array;
            if (array != null) {
                Array arrayCopy = (Array)array.Clone();
                copied[value] = arrayCopy;
                if (NeedsRemap(type.GetElementType())) {
                    int[] index = new int[array.Rank];
                    for (int i = 0; i < array.Length; i++) {
                        int rest = i;
                        for (int dim = array.Rank - 1; dim >= 0; dim--) {
                            int len = array.GetLength(dim);
                            index[dim] = array.GetLowerBound(dim) + rest % len;
                            rest /= len;
                        }
                        arrayCopy.SetValue(Remap(array.GetValue(index), map, copied), index);
                    }
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                IList source = (IList)value;
                IList listCopy = (IList)Activator.CreateInstance(type, source.Count);
                copied[value] = listCopy;
                foreach (object item in source) {
                    listCopy.Add(Remap(item, map, copied));
                }
                return listCopy;
            }
            // Dictionaries are copied with their entries here. Unity's serializer does not handle
            // Dictionary fields, so a Unity clone does not get the original's entries.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                IDictionary source = (IDictionary)value;
                object comparer = type.GetProperty("Comparer").GetValue(value);
                IDictionary dictCopy = (IDictionary)Activator.CreateInstance(type, comparer);
                copied[value] = dictCopy;
                foreach (DictionaryEntry entry in source) {
                    dictCopy[Remap(entry.Key, map, copied)] = Remap(entry.Value, map, copied);
                }
                return dictCopy;
            }
            // Classes without [Serializable] are also copied here, where Unity would not serialize
            // them into the clone.
            if (DeepCopies(type)) {
                object objectCopy = s_MemberwiseClone.Invoke(value, null);
                copied[value] = objectCopy;
                RemapFields(objectCopy, type, false, map, copied);
                return objectCopy;
            }
            return value;
        }

        // Listeners whose target is an object of the copied hierarchy call the copy's object instead.
        private static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map) {
            Delegate[] list = d.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < list.Length; i++) {
                object target = list[i].Target;
                object inCopy;
                if (target is Object && map.TryGetValue(target, out inCopy)) {
                    try {
                        list[i] = Delegate.CreateDelegate(list[i].GetType(), inCopy, list[i].Method);
                        changed = true;
                    } catch (ArgumentException) {
                    }
                }
            }
            return changed ? Delegate.Combine(list) : d;
        }

        private static bool NeedsRemap(Type type) {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
                return false;
            }
            return !type.IsValueType || HasRefs(type);
        }

        // Whether a struct holds references somewhere in its fields.
        private static bool HasRefs(Type type) {
            bool result;
            if (s_HasRefs.TryGetValue(type, out result)) {
                return result;
            }
            s_HasRefs[type] = false;
            foreach (FieldInfo f in Fields(type, false)) {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft.IsPointer) {
                    continue;
                }
                if (!ft.IsValueType || HasRefs(ft)) {
                    result = true;
                    break;
                }
            }
            s_HasRefs[type] = result;
            return result;
        }

        // Plain and [Serializable] classes of the game and the stand-ins are copied; framework classes, engine objects,
        // yield instructions and compiler-made classes (iterators, closures) stay shared.
        private static bool DeepCopies(Type type) {
            bool result;
            if (s_DeepCopy.TryGetValue(type, out result)) {
                return result;
            }
            string ns = type.Namespace ?? "";
            result = type.IsClass
                && type.Assembly != typeof(object).Assembly
                && ns != "System" && !ns.StartsWith("System.") && !ns.StartsWith("Microsoft.")
                && !typeof(Object).IsAssignableFrom(type)
                && !typeof(YieldInstruction).IsAssignableFrom(type)
                && !typeof(IEnumerator).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type)
                && !IsCompilerGenerated(type);
            s_DeepCopy[type] = result;
            return result;
        }

        private static bool IsCompilerGenerated(Type type) {
            for (Type t = type; t != null; t = t.DeclaringType) {
                if (t.IsDefined(typeof(CompilerGeneratedAttribute), false) || t.Name.Contains("<")) {
                    return true;
                }
            }
            return false;
        }
    }
}
