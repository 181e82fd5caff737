// Stand-in for the Unity engine's GameObject (UnityEngine): an object with a Transform and components, active state, tag, layer and scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal Scene m_Scene;
        internal bool destroying;
        private string m_ObjectName = "";

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            m_ObjectName = name ?? "";
            m_Scene = SceneManager.s_Active;
            World.RegisterGameObject(this);
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            components.Add(t);
            World.RegisterComponent(t);
            World.ComponentActivated(t);
        }

        public GameObject(string name, params Type[] components) : this(name) {
            if (components == null) {
                return;
            }
            foreach (Type t in components) {
                AddComponent(t);
            }
        }

        // A copy made by Instantiate: no Transform yet, not registered.
        private GameObject(string name, bool bare) {
            m_ObjectName = name ?? "";
        }

        internal static GameObject CreateBare(string name) {
            return new GameObject(name, true);
        }

        internal override string GetName() {
            return m_ObjectName;
        }

        internal override void SetName(string value) {
            m_ObjectName = value ?? "";
        }

        public Transform transform { get { return m_Transform; } }
        public Scene scene { get { return m_Scene; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which rejects a layer outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer { get; set; }

        public string tag {
            get { return m_Tag; }
            // Any non-empty string is accepted here, unlike Unity, which throws for a tag not
            // defined in the project's tag list; null or empty is stored as "Untagged".
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) {
            // A plain string comparison here; Unity also logs an error when the tag is not defined
            // in the project.
            return m_Tag == tag;
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy {
            get {
                if (!m_ActiveSelf || destroyed) {
                    return false;
                }
                Transform p = m_Transform == null ? null : m_Transform.m_Parent;
                return (object)p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (m_ActiveSelf == value || destroyed) {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive) {
                return;
            }
            if (nowActive) {
                World.ActivateHierarchy(this);
            } else {
                World.DeactivateHierarchy(this);
            }
        }

        internal void SetSceneRecursive(Scene s) {
            m_Scene = s;
            foreach (Transform child in m_Transform.m_Children) {
                child.m_GameObject.SetSceneRecursive(s);
            }
        }

        #region Components
        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType) {
            if (componentType == null) {
                Debug.LogWarning("AddComponent with Type null not allowed.");
                return null;
            }
            if (!typeof(Component).IsAssignableFrom(componentType)) {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (componentType.IsAbstract || componentType.IsInterface) {
                Debug.LogError("Cannot add component of type '" + componentType.Name + "' because it is abstract. Add component of type that is derived from '" + componentType.Name + "' instead.");
                return null;
            }
            // DisallowMultipleComponent is not checked here, so a second such component gets
            // added, unlike Unity, which refuses it with an error and returns null.
            if (typeof(Transform).IsAssignableFrom(componentType)) {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
                    if (needed != null && GetComponent(needed) == null) {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            World.RegisterComponent(c);
            if (activeInHierarchy) {
                World.ComponentActivated(c);
            }
            return c;
        }

        public T GetComponent<T>() {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (type.IsAssignableFrom(c.GetType())) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() {
            List<T> result = new List<T>();
            foreach (Component c in components) {
                if (c is T) {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive) {
            List<Component> found = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, found, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<Component> found = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        private static bool CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly) {
            if (includeInactive || go.activeInHierarchy) {
                foreach (Component c in go.components) {
                    if (type.IsAssignableFrom(c.GetType())) {
                        found.Add(c);
                        if (firstOnly) {
                            return true;
                        }
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) {
                if (CollectInChildren(child.m_GameObject, type, includeInactive, found, firstOnly)) {
                    return true;
                }
            }
            return false;
        }

        // Self first, then the parents; active objects only.
        public T GetComponentInParent<T>() {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent) {
                GameObject go = t.m_GameObject;
                if (!go.activeInHierarchy) {
                    continue;
                }
                Component c = go.GetComponent(typeof(T));
                if ((object)c != null) {
                    return (T)(object)c;
                }
            }
            return default(T);
        }
        #endregion

        #region Find
        // Active objects only; "a/b" follows children by name, a leading '/' starts at a root.
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) {
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in World.AllGameObjects()) {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[0]) {
                    continue;
                }
                if (rootOnly && (object)go.m_Transform.m_Parent != null) {
                    continue;
                }
                if (!World.IsInLoadedScene(go)) {
                    continue;
                }
                GameObject found = FindPathFrom(go, parts, 1, true);
                if ((object)found != null) {
                    return found;
                }
            }
            return null;
        }

        internal static GameObject FindPathFrom(GameObject go, string[] parts, int index, bool activeOnly) {
            if (index >= parts.Length) {
                return go;
            }
            foreach (Transform child in go.m_Transform.m_Children) {
                GameObject cg = child.m_GameObject;
                if (cg.name != parts[index] || (activeOnly && !cg.activeInHierarchy)) {
                    continue;
                }
                GameObject found = FindPathFrom(cg, parts, index + 1, activeOnly);
                if ((object)found != null) {
                    return found;
                }
            }
            return null;
        }
        #endregion
    }
}
