// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): script messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool started;

        #region Coroutines
        // Runs the routine's first step at once, then resumes it as its yields ask.
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) {
                throw new NullReferenceException("routine is null");
            }
            if (destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, null);
            World.coroutines.Add(c);
            c.Step();
            return c;
        }

        internal Coroutine StartNested(IEnumerator routine, Coroutine parent) {
            Coroutine c = new Coroutine(this, routine, parent);
            World.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null && ReferenceEquals(routine.owner, this)) {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine) {
            if (routine == null) {
                return;
            }
            foreach (Coroutine c in World.coroutines.ToArray()) {
                if (ReferenceEquals(c.owner, this) && c.routine == routine) {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines() {
            World.StopCoroutinesOf(this);
        }
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time) {
            World.invokes.Add(new World.InvokeEntry(this, methodName, Time.timeD + Math.Max(time, 0f), -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            if (repeatRate <= 0.00001f) {
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            }
            World.invokes.Add(new World.InvokeEntry(this, methodName, Time.timeD + Math.Max(time, 0f), repeatRate));
        }

        public void CancelInvoke() {
            foreach (World.InvokeEntry e in World.invokes) {
                if (ReferenceEquals(e.owner, this)) {
                    e.cancelled = true;
                }
            }
        }

        public void CancelInvoke(string methodName) {
            foreach (World.InvokeEntry e in World.invokes) {
                if (ReferenceEquals(e.owner, this) && e.methodName == methodName) {
                    e.cancelled = true;
                }
            }
        }

        public bool IsInvoking() {
            foreach (World.InvokeEntry e in World.invokes) {
                if (ReferenceEquals(e.owner, this) && !e.cancelled) {
                    return true;
                }
            }
            return false;
        }

        public bool IsInvoking(string methodName) {
            foreach (World.InvokeEntry e in World.invokes) {
                if (ReferenceEquals(e.owner, this) && !e.cancelled && e.methodName == methodName) {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Lifecycle
        internal override void EngineAwake() {
            Messages.Call(this, Messages.Table(GetType()).awake);
        }

        internal override void EngineOnEnable() {
            Messages.Call(this, Messages.Table(GetType()).onEnable);
        }

        internal override void EngineOnDisable() {
            Messages.Call(this, Messages.Table(GetType()).onDisable);
        }

        internal override void EngineOnDestroy() {
            Messages.Call(this, Messages.Table(GetType()).onDestroy);
        }

        internal override void ResetForClone() {
            base.ResetForClone();
            started = false;
        }
        #endregion
    }
}
