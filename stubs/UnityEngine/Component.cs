// Stand-in for the Unity engine's Component and Behaviour (UnityEngine): parts attached to a GameObject; a Behaviour can be enabled or disabled.
using System;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject m_GameObject;
        // Lifecycle state kept by the engine: Awake done, OnEnable done (and not yet undone by OnDisable).
        internal bool awoken;
        internal bool enableCalled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; } }

        internal override string GetName() {
            return (object)m_GameObject == null ? base.GetName() : m_GameObject.name;
        }

        internal override void SetName(string value) {
            if ((object)m_GameObject == null) {
                base.SetName(value);
            } else {
                m_GameObject.name = value;
            }
        }

        public string tag {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        // Whether the component counts as enabled for OnEnable/OnDisable; Behaviour answers with its flag.
        internal virtual bool EngineEnabled { get { return true; } }

        // Lifecycle hooks the engine calls; MonoBehaviour sends the script messages, engine components override what they need.
        internal virtual void EngineAwake() {
        }

        internal virtual void EngineOnEnable() {
        }

        internal virtual void EngineOnDisable() {
        }

        internal virtual void EngineOnDestroy() {
        }

        internal override void ResetForClone() {
            base.ResetForClone();
            m_GameObject = null;
            awoken = false;
            enableCalled = false;
        }
    }

    public class Behaviour : Component {
        private bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) {
                    return;
                }
                m_Enabled = value;
                World.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled {
            get { return m_Enabled && !destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal override bool EngineEnabled { get { return m_Enabled; } }
    }
}
