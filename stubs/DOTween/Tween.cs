// Stand-in for DOTween (DG.Tweening): tweens, their settings and the manager that advances them each frame by scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// Only Linear and OutQuad exist here. DOTween's Ease enum also has curves such as InQuad,
    /// InOutSine and OutBounce.
    /// </summary>
    public enum Ease { Linear, OutQuad }
    /// <summary>
    /// Incremental is missing here, though DOTween has it, so a loop that adds to the end value on
    /// each pass cannot be set.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // One animated value: an optional delay, then `loops` runs of `duration` (negative loops: forever).
    public abstract class Tween {
        internal object target;
        internal float duration, delay;
        internal double delayDone, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started;
        internal int createdFrame;
        internal TweenCallback onComplete;
        internal Action startup;
        internal Action<float> apply;

        internal Tween() {
        }

        // Jumps to that time (delay skipped, loops counted); pauses unless andPlay. Reaching the end completes it.
        public void Goto(float to, bool andPlay = false) {
            if (!active) {
                return;
            }
            delayDone = delay;
            if (!started) {
                Startup();
            }
            playing = andPlay;
            Seek(Math.Max(0f, to));
        }

        public void Kill(bool complete = false) {
            if (active && complete) {
                Complete();
            }
            active = false;
        }

        internal void Startup() {
            started = true;
            if (startup != null) {
                startup();
            }
        }

        internal void Advance(double dt) {
            if (delayDone < delay) {
                delayDone += dt;
                if (delayDone < delay - 1e-6) {
                    return;
                }
                dt = Math.Max(0.0, delayDone - delay);
                delayDone = delay;
            }
            if (!started) {
                Startup();
            }
            Seek(position + dt);
        }

        // Time is summed in double, and within a microsecond of the end counts as the end, so that a tween of
        // n frames' length ends on its n-th frame.
        private void Seek(double to) {
            if (loops < 0) {
                double cycle = 2.0 * duration;
                position = cycle > 0 && to >= cycle ? to % cycle : to;
                Render();
                return;
            }
            double total = (double)duration * loops;
            position = to >= total - 1e-6 ? total : to;
            Render();
            if (position >= total) {
                Finish();
            }
        }

        private void Render() {
            if (duration <= 0f) {
                Show(Math.Max(loops - 1, 0), 1f);
            } else if (loops >= 0 && position >= (double)duration * loops) {
                Show(loops - 1, 1f);
            } else {
                int loop = (int)(position / duration);
                Show(loop, (float)(position / duration - loop));
            }
        }

        private void Show(int loop, float t) {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) {
                t = 1f - t;
            }
            apply(ease == Ease.Linear ? t : t * (2f - t));
        }

        // To the end (of the current loop when looping forever), then OnComplete.
        internal void Complete() {
            delayDone = delay;
            if (!started) {
                Startup();
            }
            if (loops < 0) {
                Show(duration > 0f ? (int)(position / duration) : 0, 1f);
                Finish();
            } else {
                Seek((double)duration * loops);
            }
        }

        private void Finish() {
            active = false;
            if (onComplete != null) {
                try {
                    onComplete();
                } catch (Exception e) {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
    }

    public sealed class Tweener : Tween {
        internal Tweener() {
        }
    }

    /// <summary>
    /// Only ease, loops, delay and OnComplete can be set here. DOTween's extensions also include
    /// SetId, SetUpdate, OnUpdate, OnKill and many more.
    /// </summary>
    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
            t.loopType = loopType;
            return SetLoops(t, loops);
        }

        // Start values are taken again once the delay has passed.
        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            t.delay = Math.Max(0f, delay);
            if (t.delay > 0f) {
                t.started = false;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>
    /// DOTween also offers static members such as Init, KillAll and Sequence, none of which exist
    /// here.
    /// </summary>
    public static class DOTween {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        internal static System.Random rng = new System.Random(0);

        static DOTween() {
            EngineHost.Tickers.Add(Tick);
            EngineHost.WorldReset += () => {
                s_Tweens.Clear();
                rng = new System.Random(0);
            };
        }

        /// <summary>
        /// Only float tweens can be made here. DOTween has To overloads for Vector3, Color, int and
        /// other types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
            float from = 0f;
            return Make(null, duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        // A tween on target, its start values taken now; first advanced on the next frame.
        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply) {
            Tweener t = new Tweener();
            t.target = target;
            t.duration = Math.Max(0f, duration);
            t.startup = startup;
            t.apply = apply;
            t.createdFrame = Time.frameCount;
            t.Startup();
            s_Tweens.Add(t);
            return t;
        }

        // Runs the action on the live tweens of that target; gives their number.
        internal static int ForTarget(object target, Action<Tween> action) {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray()) {
                if (t.active && ReferenceEquals(t.target, target)) {
                    action(t);
                    n++;
                }
            }
            return n;
        }

        private static void Tick() {
            float dt = Time.deltaTime;
            foreach (Tween t in s_Tweens.ToArray()) {
                UnityEngine.Object o = t.target as UnityEngine.Object;
                if (t.active && (object)o != null && o == null) {
                    t.active = false;
                }
                if (t.active && t.playing && t.createdFrame != Time.frameCount) {
                    try {
                        t.Advance(dt);
                    } catch (Exception e) {
                        t.active = false;
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
            s_Tweens.RemoveAll(t => !t.active);
        }
    }
}
