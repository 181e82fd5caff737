// Stand-in for the Unity engine's Object (UnityEngine): base of engine objects; a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        /// <summary>
        /// IDs here count up from 1 for each new object, and ResetForClone gives each clone the
        /// next one; Unity gives objects made at run time negative IDs, so the two do not follow
        /// the same sequence.
        /// </summary>
        private static int s_NextInstanceID = 1;
        private int m_InstanceID;
        private string m_Name = "";
        internal bool destroyed;

        public Object() {
            m_InstanceID = s_NextInstanceID++;
        }

        public string name {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() {
            return m_Name;
        }

        internal virtual void SetName(string value) {
            m_Name = value ?? "";
        }

        public int GetInstanceID() {
            return m_InstanceID;
        }

        public override string ToString() {
            if (destroyed) {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode() {
            return m_InstanceID;
        }

        public override bool Equals(object other) {
            Object otherAsObject = other as Object;
            if ((object)otherAsObject == null && other != null) {
                return false;
            }
            return CompareBaseObjects(this, otherAsObject);
        }

        private static bool CompareBaseObjects(Object lhs, Object rhs) {
            bool lhsNull = (object)lhs == null || lhs.destroyed;
            bool rhsNull = (object)rhs == null || rhs.destroyed;
            if (lhsNull && rhsNull) {
                return true;
            }
            if (lhsNull || rhsNull) {
                return false;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y) {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists) {
            return !CompareBaseObjects(exists, null);
        }

        // Gives a copy its own identity; engine classes clear their run-time state here.
        internal virtual void ResetForClone() {
            m_InstanceID = s_NextInstanceID++;
            destroyed = false;
        }

        internal Object MemberwiseCloneInternal() {
            return (Object)MemberwiseClone();
        }

        #region Destroy
        public static void Destroy(Object obj) {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t) {
            if ((object)obj == null || obj.destroyed) {
                return;
            }
            World.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) {
            World.DestroyNow(obj);
        }

        /// <summary>
        /// The allowDestroyingAssets flag is ignored, so the object is always destroyed; Unity
        /// refuses to destroy an asset when the flag is false.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
            World.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if ((object)c != null) {
                go = c.gameObject;
            }
            if ((object)go == null || go.destroyed) {
                return;
            }
            if ((object)go.transform.parent != null) {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetSceneRecursive(SceneManagement.SceneManager.s_DontDestroy);
        }
        #endregion

        #region Instantiate
        public static Object Instantiate(Object original) {
            return Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent) {
            return Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Cloner.Instantiate(original, null, false, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
            return Cloner.Instantiate(original, parent, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type) {
            foreach (Object o in World.FindActive(type)) {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> result = new List<T>();
            foreach (Object o in World.FindActive(typeof(T))) {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type) {
            return new List<Object>(World.FindActive(type)).ToArray();
        }
        #endregion
    }
}
