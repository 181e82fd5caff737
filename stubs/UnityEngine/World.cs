// Part of the Unity engine stand-in (UnityEngine): the one world of live objects, their lifecycle (Awake, OnEnable, OnDisable, OnDestroy), queued destroys, invokes and coroutine phases.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    internal static class World {
        internal sealed class InvokeEntry {
            internal readonly MonoBehaviour owner;
            internal readonly string methodName;
            internal double due;
            internal readonly float rate;
            internal bool cancelled;

            internal InvokeEntry(MonoBehaviour owner, string methodName, double due, float rate) {
                this.owner = owner;
                this.methodName = methodName;
                this.due = due;
                this.rate = rate;
            }
        }

        private struct PendingDestroy {
            internal Object target;
            internal double due;
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<AudioSource> audioSources = new List<AudioSource>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();

        #region Registry
        internal static void RegisterGameObject(GameObject go) {
            s_GameObjects.Add(go);
        }

        internal static void RegisterComponent(Component c) {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) {
                behaviours.Add(mb);
            }
            AudioSource source = c as AudioSource;
            if ((object)source != null) {
                audioSources.Add(source);
            }
        }

        private static void UnregisterComponent(Component c) {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) {
                RemoveRef(behaviours, mb);
                StopCoroutinesOf(mb);
                foreach (InvokeEntry e in invokes) {
                    if (ReferenceEquals(e.owner, mb)) {
                        e.cancelled = true;
                    }
                }
            }
            AudioSource source = c as AudioSource;
            if ((object)source != null) {
                RemoveRef(audioSources, source);
            }
        }

        // Removes by reference: destroyed objects compare equal to each other, so List.Remove could take the wrong one.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class {
            for (int i = 0; i < list.Count; i++) {
                if (ReferenceEquals(list[i], item)) {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        internal static List<GameObject> AllGameObjects() {
            return new List<GameObject>(s_GameObjects);
        }

        internal static bool IsInLoadedScene(GameObject go) {
            return go.m_Scene == SceneManager.s_Active || go.m_Scene == SceneManager.s_DontDestroy;
        }

        // Roots of the loaded scenes, in creation order.
        internal static List<GameObject> Roots() {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_GameObjects) {
                if (!go.destroyed && (object)go.m_Transform.m_Parent == null && IsInLoadedScene(go)) {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static int RootSiblingIndex(Transform t) {
            int i = 0;
            foreach (GameObject go in Roots()) {
                if ((object)go.m_Transform == (object)t) {
                    return i;
                }
                if (go.m_Scene == t.m_GameObject.m_Scene) {
                    i++;
                }
            }
            return 0;
        }

        // Objects on active GameObjects of the loaded scenes: GameObjects themselves, or components of that type.
        internal static IEnumerable<Object> FindActive(Type type) {
            foreach (GameObject go in s_GameObjects.ToArray()) {
                if (go.destroyed || !go.activeInHierarchy || !IsInLoadedScene(go)) {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject))) {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.components.ToArray()) {
                    if (!c.destroyed && type.IsAssignableFrom(c.GetType())) {
                        yield return c;
                    }
                }
            }
        }
        #endregion

        #region Lifecycle
        // Awake when first active, then OnEnable when enabled.
        internal static void ComponentActivated(Component c) {
            if (c.destroyed) {
                return;
            }
            if (!c.awoken) {
                c.awoken = true;
                c.EngineAwake();
                if (c.destroyed || (object)c.m_GameObject == null || !c.m_GameObject.activeInHierarchy) {
                    return;
                }
            }
            if (c.EngineEnabled && !c.enableCalled) {
                c.enableCalled = true;
                c.EngineOnEnable();
            }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b.destroyed || (object)b.m_GameObject == null || !b.awoken || !b.m_GameObject.activeInHierarchy) {
                return;
            }
            if (b.EngineEnabled && !b.enableCalled) {
                b.enableCalled = true;
                b.EngineOnEnable();
            } else if (!b.EngineEnabled && b.enableCalled) {
                b.enableCalled = false;
                b.EngineOnDisable();
            }
        }

        // The objects of a hierarchy that share the root's activity: the root and the descendants active by themselves.
        private static List<GameObject> ActiveSubtree(GameObject root) {
            List<GameObject> list = new List<GameObject>();
            CollectActiveSubtree(root, list, true);
            return list;
        }

        private static void CollectActiveSubtree(GameObject go, List<GameObject> list, bool isRoot) {
            if (!isRoot && !go.m_ActiveSelf) {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) {
                CollectActiveSubtree(child.m_GameObject, list, false);
            }
        }

        private static void CollectSubtree(GameObject go, List<GameObject> list) {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) {
                CollectSubtree(child.m_GameObject, list);
            }
        }

        internal static void ActivateHierarchy(GameObject root) {
            foreach (GameObject go in ActiveSubtree(root)) {
                foreach (Component c in go.components.ToArray()) {
                    if (go.destroyed || !go.activeInHierarchy) {
                        break;
                    }
                    if ((object)c.m_GameObject == (object)go) {
                        ComponentActivated(c);
                    }
                }
            }
        }

        internal static void DeactivateHierarchy(GameObject root) {
            foreach (GameObject go in ActiveSubtree(root)) {
                foreach (Component c in go.components.ToArray()) {
                    if (c.enableCalled && !c.destroyed) {
                        c.enableCalled = false;
                        c.EngineOnDisable();
                    }
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null) {
                        StopCoroutinesOf(mb);
                    }
                }
            }
        }

        internal static void StopCoroutinesOf(MonoBehaviour mb) {
            foreach (Coroutine c in coroutines.ToArray()) {
                if (ReferenceEquals(c.owner, mb)) {
                    c.Stop();
                }
            }
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj, float delay) {
            PendingDestroy p;
            p.target = obj;
            p.due = delay > 0f ? Time.timeD + delay : -1.0;
            s_PendingDestroys.Add(p);
        }

        // End of frame: the destroys queued for now, and delayed ones whose time came.
        internal static void RunPendingDestroys() {
            for (int pass = 0; pass < 100; pass++) {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_PendingDestroys.Count; i++) {
                    PendingDestroy p = s_PendingDestroys[i];
                    if (p.due < 0 || p.due <= Time.timeD + 0.000001) {
                        due.Add(p.target);
                        s_PendingDestroys.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0) {
                    return;
                }
                foreach (Object o in due) {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj) {
            if ((object)obj == null || obj.destroyed) {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null) {
                DestroyGameObject(go);
                return;
            }
            Transform t = obj as Transform;
            if ((object)t != null) {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                return;
            }
            Component c = obj as Component;
            if ((object)c != null) {
                DestroyComponent(c);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c) {
            if (c.enableCalled) {
                c.enableCalled = false;
                c.EngineOnDisable();
            }
            if (c.destroyed) {
                return;
            }
            if (c.awoken) {
                c.EngineOnDestroy();
            }
            if (c.destroyed) {
                return;
            }
            if ((object)c.m_GameObject != null) {
                RemoveRef(c.m_GameObject.components, c);
            }
            UnregisterComponent(c);
        }

        private static void DestroyGameObject(GameObject go) {
            if (go.destroying) {
                return;
            }
            go.destroying = true;
            if (go.activeInHierarchy) {
                DeactivateHierarchy(go);
            }
            List<GameObject> all = new List<GameObject>();
            CollectSubtree(go, all);
            foreach (GameObject g in all) {
                g.destroying = true;
                foreach (Component c in g.components.ToArray()) {
                    if (c.awoken && !c.destroyed) {
                        c.EngineOnDestroy();
                    }
                }
            }
            if (go.destroyed) {
                return;
            }
            go.m_Transform.AttachRaw(null);
            all.Clear();
            CollectSubtree(go, all);
            foreach (GameObject g in all) {
                g.destroyed = true;
                RemoveRef(s_GameObjects, g);
                foreach (Component c in g.components) {
                    UnregisterComponent(c);
                }
            }
        }
        #endregion

        #region Frame phases
        internal static void RunStarts() {
            for (int pass = 0; pass < 100; pass++) {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray()) {
                    if (b.started || b.destroyed || !b.awoken || !b.enabled || !b.m_GameObject.activeInHierarchy) {
                        continue;
                    }
                    b.started = true;
                    any = true;
                    object result = Messages.Call(b, Messages.Table(b.GetType()).start);
                    System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                    if (routine != null && !b.destroyed && b.m_GameObject.activeInHierarchy) {
                        b.StartCoroutine(routine);
                    }
                }
                if (!any) {
                    return;
                }
            }
        }

        internal static void RunUpdates(bool late) {
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (!b.started || b.destroyed || !b.enabled || !b.m_GameObject.activeInHierarchy) {
                    continue;
                }
                Messages.MessageTable t = Messages.Table(b.GetType());
                Messages.Call(b, late ? t.lateUpdate : t.update);
            }
        }

        internal static void RunCoroutines(bool endOfFrame) {
            Coroutine[] snapshot = coroutines.ToArray();
            int[] serials = new int[snapshot.Length];
            for (int i = 0; i < snapshot.Length; i++) {
                serials[i] = snapshot[i].serial;
            }
            for (int i = 0; i < snapshot.Length; i++) {
                Coroutine c = snapshot[i];
                if (c.done || c.serial != serials[i]) {
                    continue;
                }
                bool ready = endOfFrame ? c.wait == Coroutine.Wait.EndOfFrame : c.ReadyAfterUpdate();
                if (ready && !c.done) {
                    c.Step();
                }
            }
        }

        internal static void RunInvokes() {
            foreach (InvokeEntry e in invokes.ToArray()) {
                if (e.cancelled || e.owner.destroyed) {
                    e.cancelled = true;
                    continue;
                }
                if (!e.owner.isActiveAndEnabled || Time.timeD + 0.000001 < e.due) {
                    continue;
                }
                if (e.rate < 0f) {
                    e.cancelled = true;
                } else {
                    e.due += e.rate;
                }
                System.Reflection.MethodInfo m = Messages.Find(e.owner.GetType(), e.methodName);
                if (m == null) {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
                    continue;
                }
                Messages.Call(e.owner, m);
            }
            invokes.RemoveAll(x => x.cancelled);
        }

        internal static void TickAudio(float frameTime) {
            foreach (AudioSource s in audioSources.ToArray()) {
                if (!s.destroyed) {
                    s.Tick(frameTime);
                }
            }
        }
        #endregion

        // A fresh world: everything is dropped without callbacks.
        internal static void Clear() {
            foreach (GameObject go in s_GameObjects) {
                go.destroyed = true;
                foreach (Component c in go.components) {
                    c.destroyed = true;
                }
            }
            s_GameObjects.Clear();
            behaviours.Clear();
            audioSources.Clear();
            foreach (Coroutine c in coroutines) {
                c.done = true;
            }
            coroutines.Clear();
            invokes.Clear();
            s_PendingDestroys.Clear();
        }
    }
}
