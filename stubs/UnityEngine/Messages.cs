// Part of the Unity engine stand-in (UnityEngine): finds script messages (Awake, Update, ...) by name through reflection and calls them, logging what they throw.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Messages {
        internal sealed class MessageTable {
            internal MethodInfo awake;
            internal MethodInfo onEnable;
            internal MethodInfo start;
            internal MethodInfo update;
            internal MethodInfo lateUpdate;
            internal MethodInfo onDisable;
            internal MethodInfo onDestroy;
        }

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        internal static MessageTable Table(Type type) {
            MessageTable t;
            if (!s_Tables.TryGetValue(type, out t)) {
                t = new MessageTable();
                t.awake = Find(type, "Awake");
                t.onEnable = Find(type, "OnEnable");
                t.start = Find(type, "Start");
                t.update = Find(type, "Update");
                t.lateUpdate = Find(type, "LateUpdate");
                t.onDisable = Find(type, "OnDisable");
                t.onDestroy = Find(type, "OnDestroy");
                s_Tables[type] = t;
            }
            return t;
        }

        // A parameterless instance method of that name, public or not, declared by the script class or a base below MonoBehaviour.
        internal static MethodInfo Find(Type type, string name) {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(Flags)) {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) {
                        found = m;
                        break;
                    }
                }
                if (found != null) {
                    break;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo method) {
            if (method == null) {
                return null;
            }
            try {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            } catch (Exception e) {
                Debug.LogException(e);
                return null;
            }
        }

        // For engine parts that send a message by name (mouse, trigger messages): a one-parameter method that
        // takes the value, else a parameterless one; false when the script has neither.
        internal static bool Send(MonoBehaviour target, string name, object value) {
            MethodInfo best = null;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(Flags)) {
                    if (m.Name != name || m.IsGenericMethodDefinition) {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) {
                        best = m;
                        break;
                    }
                    if (ps.Length == 0 && best == null) {
                        best = m;
                    }
                }
            }
            if (best == null) {
                return false;
            }
            object[] args = best.GetParameters().Length == 1 ? new object[] { value } : null;
            try {
                best.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            } catch (Exception e) {
                Debug.LogException(e);
            }
            return true;
        }

        // Send to every script on the object, as the engine's SendMessage does (disabled ones too); false when none has the method.
        internal static bool SendToObject(GameObject go, string name, object value) {
            bool received = false;
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && Send(mb, name, value)) {
                    received = true;
                }
            }
            return received;
        }
    }
}
