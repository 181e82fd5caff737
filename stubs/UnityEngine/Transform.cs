// Stand-in for the Unity engine's Transform (UnityEngine): position, rotation and scale composed through the parents, and the ordered children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected internal Transform() {
        }

        #region Local and world values
        public Vector3 localPosition {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale {
            get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>
        /// The point is scaled by lossyScale and then rotated, which loses the skew a rotated child
        /// of a non-uniformly scaled parent has in Unity, where the full local-to-world matrix is
        /// used; for such trees this result, and the position getter built on it, differ from the
        /// engine's.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position) {
            return this.position + rotation * Vector3.Scale(lossyScale, position);
        }

        public Vector3 InverseTransformPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(rotation) * (position - this.position);
            return Vector3.Scale(Inverse(lossyScale), local);
        }

        public Vector3 TransformDirection(Vector3 direction) {
            return rotation * direction;
        }

        // For renderers and colliders: the axis-aligned world box around a local rectangle (centre, half size) in the x/y plane.
        internal Bounds WorldBox(Vector3 center, Vector3 extents) {
            Bounds b = new Bounds(TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 4; i++) {
                float x = (i & 1) == 0 ? -extents.x : extents.x;
                float y = (i & 2) == 0 ? -extents.y : extents.y;
                b.Encapsulate(TransformPoint(new Vector3(center.x + x, center.y + y, center.z)));
            }
            return b;
        }

        private static Vector3 Inverse(Vector3 s) {
            return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);
        }

        public void Translate(Vector3 translation) {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo) {
            if (relativeTo == Space.World) {
                position += translation;
            } else {
                position += TransformDirection(translation);
            }
        }

        public void Translate(float x, float y, float z) {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Translate(float x, float y, float z, Space relativeTo) {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 eulers) {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) {
                m_LocalRotation = m_LocalRotation * q;
            } else {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle) {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) {
                m_LocalRotation = m_LocalRotation * q;
            } else {
                rotation = q * rotation;
            }
        }
        #endregion

        #region Hierarchy
        public Transform parent {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) {
            SetParent(parent, true);
        }

        // Keeps the world position, rotation and scale when worldPositionStays, else the local ones.
        public void SetParent(Transform parent, bool worldPositionStays) {
            if ((object)parent != null && parent.destroyed) {
                parent = null;
            }
            if ((object)parent == (object)m_Parent) {
                return;
            }
            if ((object)parent != null && parent.IsChildOf(this)) {
                Debug.LogError("Cannot set the parent of '" + name + "' to itself or to one of its own children.");
                return;
            }
            bool wasActive = m_GameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            AttachRaw(parent);
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = (object)parent == null ? worldScale : Vector3.Scale(worldScale, Inverse(parent.lossyScale));
            }
            bool nowActive = m_GameObject.activeInHierarchy;
            if (wasActive != nowActive) {
                if (nowActive) {
                    World.ActivateHierarchy(m_GameObject);
                } else {
                    World.DeactivateHierarchy(m_GameObject);
                }
            }
        }

        // Links to the new parent without keeping world values or sending messages.
        internal void AttachRaw(Transform parent) {
            if ((object)m_Parent != null) {
                World.RemoveRef(m_Parent.m_Children, this);
            }
            m_Parent = parent;
            if ((object)parent != null) {
                parent.m_Children.Add(this);
                m_GameObject.SetSceneRecursive(parent.m_GameObject.m_Scene);
            }
        }

        public Transform root {
            get {
                Transform t = this;
                while ((object)t.m_Parent != null) {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) {
            if (index < 0 || index >= m_Children.Count) {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        public int GetSiblingIndex() {
            if ((object)m_Parent == null) {
                return World.RootSiblingIndex(this);
            }
            for (int i = 0; i < m_Parent.m_Children.Count; i++) {
                if ((object)m_Parent.m_Children[i] == (object)this) {
                    return i;
                }
            }
            return -1;
        }

        public void SetSiblingIndex(int index) {
            // A transform with no parent is left where it is in this stub, whereas Unity moves a
            // root object to the given place among the scene's root objects.
            if ((object)m_Parent == null) {
                return;
            }
            List<Transform> siblings = m_Parent.m_Children;
            World.RemoveRef(siblings, this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public bool IsChildOf(Transform parent) {
            for (Transform t = this; (object)t != null; t = t.m_Parent) {
                if ((object)t == (object)parent) {
                    return true;
                }
            }
            return false;
        }

        // A child by name, inactive ones included; "a/b" goes down by names.
        public Transform Find(string n) {
            if (n == null) {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/')) {
                if (part.Length == 0) {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children) {
                    if (child.m_GameObject.name == part) {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null) {
                    return null;
                }
                current = next;
            }
            return current;
        }

        // Goes by index, as the engine's enumerator does.
        public IEnumerator GetEnumerator() {
            return new ChildEnumerator(this);
        }

        private sealed class ChildEnumerator : IEnumerator {
            private readonly Transform m_Outer;
            private int m_Index = -1;

            internal ChildEnumerator(Transform outer) {
                m_Outer = outer;
            }

            public object Current { get { return m_Outer.GetChild(m_Index); } }

            public bool MoveNext() {
                return ++m_Index < m_Outer.childCount;
            }

            public void Reset() {
                m_Index = -1;
            }
        }
        #endregion

        internal override void ResetForClone() {
            base.ResetForClone();
            m_Parent = null;
            m_Children = new List<Transform>();
        }
    }
}
