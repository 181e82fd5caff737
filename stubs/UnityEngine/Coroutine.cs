// Stand-in for the Unity engine's coroutine types (UnityEngine): Coroutine and the yield instructions WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction {
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction {
    }

    // Waits while keepWaiting is true; checked once a frame after Update.
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() {
            return keepWaiting;
        }

        public virtual void Reset() {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction {
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time) {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting {
            get {
                if (m_WaitUntil < 0f) {
                    m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < m_WaitUntil - 0.000001f;
                if (!wait) {
                    m_WaitUntil = -1f;
                }
                return wait;
            }
        }
    }

    /// <summary>
    /// Only isDone, progress and allowSceneActivation exist here; Unity's AsyncOperation also has
    /// priority and a completed event. Progress stays 0 until done while activation is allowed,
    /// whereas Unity reports the load advancing toward 0.9.
    /// </summary>
    public class AsyncOperation : YieldInstruction {
        private bool m_Done;

        public bool isDone { get { return m_Done; } }

        // Scene loads wait at 0.9 while allowSceneActivation is false, as in the engine.
        public float progress { get { return m_Done ? 1f : (allowSceneActivation ? 0f : 0.9f); } }

        public bool allowSceneActivation { get; set; } = true;

        internal void SetDone() {
            m_Done = true;
        }
    }

    public sealed class Coroutine : YieldInstruction {
        internal enum Wait {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Custom,
            Async,
            Nested
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        // The routine that yielded this one as a plain IEnumerator; stopping it stops this one too.
        internal readonly Coroutine parent;
        internal bool done;
        internal Wait wait;
        internal double waitUntil;
        internal object waitObject;
        internal int waitFrame;
        internal int serial;
        private List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent) {
            this.owner = owner;
            this.routine = routine;
            this.parent = parent;
        }

        // Runs the routine up to its next yield and records what it waits for.
        internal void Step() {
            while (!done) {
                object current;
                try {
                    if (!routine.MoveNext()) {
                        Finish();
                        return;
                    }
                    current = routine.Current;
                } catch (Exception e) {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done) {
                    return;
                }
                serial++;
                waitFrame = Time.frameCount;
                waitObject = null;
                // WaitForFixedUpdate is resumed here like a null yield, in the next frame's phase
                // after Update, unlike Unity, which resumes it after the next fixed-step physics
                // update.
                if (current == null || current is WaitForFixedUpdate) {
                    wait = Wait.NextFrame;
                    return;
                }
                WaitForSeconds ws = current as WaitForSeconds;
                if (ws != null) {
                    wait = Wait.Seconds;
                    waitUntil = Time.timeD + ws.seconds;
                    return;
                }
                if (current is WaitForEndOfFrame) {
                    wait = Wait.EndOfFrame;
                    return;
                }
                CustomYieldInstruction custom = current as CustomYieldInstruction;
                if (custom != null) {
                    // Asked once at the yield, as the engine does (WaitForSecondsRealtime starts its clock then).
                    try {
                        bool unused = custom.keepWaiting;
                    } catch (Exception e) {
                        Debug.LogException(e);
                        Stop();
                        return;
                    }
                    wait = Wait.Custom;
                    waitObject = custom;
                    return;
                }
                AsyncOperation op = current as AsyncOperation;
                if (op != null) {
                    wait = Wait.Async;
                    waitObject = op;
                    return;
                }
                Coroutine other = current as Coroutine;
                if (other == null) {
                    IEnumerator nested = current as IEnumerator;
                    if (nested != null) {
                        other = owner.StartNested(nested, this);
                    }
                }
                if (other != null) {
                    if (other.done || done) {
                        continue;
                    }
                    wait = Wait.Nested;
                    waitObject = other;
                    other.AddWaiter(this);
                    return;
                }
                wait = Wait.NextFrame;
                return;
            }
        }

        private void AddWaiter(Coroutine c) {
            if (m_Waiters == null) {
                m_Waiters = new List<Coroutine>();
            }
            m_Waiters.Add(c);
        }

        private void Finish() {
            done = true;
            World.coroutines.Remove(this);
            List<Coroutine> waiters = m_Waiters;
            m_Waiters = null;
            if (waiters == null) {
                return;
            }
            foreach (Coroutine w in waiters) {
                if (!w.done && w.wait == Wait.Nested && w.waitObject == this) {
                    w.Step();
                }
            }
        }

        internal void Stop() {
            if (done) {
                return;
            }
            done = true;
            m_Waiters = null;
            World.coroutines.Remove(this);
            foreach (Coroutine c in World.coroutines.ToArray()) {
                if (c.parent == this) {
                    c.Stop();
                }
            }
        }

        // Whether the coroutine phase after Update should resume it now.
        internal bool ReadyAfterUpdate() {
            if (done || waitFrame >= Time.frameCount) {
                return false;
            }
            switch (wait) {
                case Wait.NextFrame:
                    return true;
                case Wait.Seconds:
                    return Time.timeD >= waitUntil - 0.000001;
                case Wait.Custom:
                    try {
                        return !((CustomYieldInstruction)waitObject).keepWaiting;
                    } catch (Exception e) {
                        Debug.LogException(e);
                        Stop();
                        return false;
                    }
                case Wait.Async:
                    return ((AsyncOperation)waitObject).isDone;
                default:
                    return false;
            }
        }
    }
}
