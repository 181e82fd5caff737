// Stand-in for DOTween (DG.Tweening): the Transform shortcuts (move, scale, rotate, jump, path, shake, blendable move-by) and DOKill/DOPause/DOPlay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween's PathMode also has Ignore and Sideways2D, which this stub lacks.
    /// </summary>
    public enum PathMode { Full3D, TopDown2D }
    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public static class ShortcutExtensions {
        #region Move, scale, rotate
        /// <summary>
        /// DOTween's DOMove, DOMoveX, DOMoveY and the local moves take an optional snapping flag,
        /// which these stub versions do not have.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
            return Vec(t, () => t.position, v => t.position = v, endValue, duration, -1);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) {
            return Vec(t, () => t.position, v => t.position = v, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) {
            return Vec(t, () => t.position, v => t.position = v, new Vector3(0f, endValue, 0f), duration, 1);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) {
            return Vec(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, -1);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) {
            return Vec(t, () => t.localPosition, v => t.localPosition = v, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) {
            return Vec(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0f, endValue, 0f), duration, 1);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
            return Vec(t, () => t.localScale, v => t.localScale = v, endValue, duration, -1);
        }

        // Fast turns each angle the short way; FastBeyond360 goes from the current angles to the given ones as written.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            Vector3 from = Vector3.zero, to = endValue;
            return DOTween.Make(t, duration, () => {
                from = t.eulerAngles;
                to = endValue;
                if (mode == RotateMode.Fast) {
                    for (int i = 0; i < 3; i++) {
                        to[i] = from[i] + Mathf.Repeat(endValue[i] - from[i] + 180f, 360f) - 180f;
                    }
                }
            }, e => t.rotation = Quaternion.Euler(Lerp(from, to, e)));
        }

        // Moves by that much, adding only its own change each frame so that other moves add up with it.
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration) {
            Vector3 done = Vector3.zero;
            return DOTween.Make(t, duration, null, e => {
                t.position += byValue * e - done;
                done = byValue * e;
            });
        }

        /// <summary>
        /// DOTween's blendable moves also take an optional snapping flag, which this stub leaves
        /// out.
        /// </summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration) {
            Vector3 done = Vector3.zero;
            return DOTween.Make(t, duration, null, e => {
                t.localPosition += byValue * e - done;
                done = byValue * e;
            });
        }

        // All three axes, or only `axis` (the others keep their current values).
        private static Tweener Vec(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, int axis) {
            Vector3 from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = get(), e => {
                Vector3 v = Lerp(from, end, e);
                if (axis >= 0) {
                    Vector3 current = get();
                    current[axis] = v[axis];
                    v = current;
                }
                set(v);
            });
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return a + (b - a) * t;
        }
        #endregion

        #region Jump and path
        // Straight to endValue while going up and down numJumps times, jumpPower high.
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) {
            // DOTween's DOJump returns a Sequence and takes an optional snapping flag; this stub
            // returns a single Tweener and has no snapping.
            Vector3 from = Vector3.zero;
            int jumps = Math.Max(1, numJumps);
            return DOTween.Make(t, duration, () => from = t.position, e => {
                Vector3 p = Lerp(from, endValue, e);
                float f = e * jumps - Mathf.Floor(e * jumps);
                p.y += jumpPower * 4f * f * (1f - f);
                t.position = p;
            });
        }

        // From the current position through the waypoints at an even speed; CatmullRom curves through them with
        // `resolution` pieces a stretch. The mode only orients a look-ahead, which nothing here asks for.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) {
            List<Vector3> pts = new List<Vector3>();
            List<float> dist = new List<float>();
            return DOTween.Make(t, duration, () => {
                pts.Clear();
                dist.Clear();
                List<Vector3> way = new List<Vector3>();
                way.Add(t.position);
                way.AddRange(path ?? new Vector3[0]);
                int steps = pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
                pts.Add(way[0]);
                for (int i = 0; i + 1 < way.Count; i++) {
                    Vector3 p0 = i > 0 ? way[i - 1] : 2f * way[0] - way[1];
                    Vector3 p3 = i + 2 < way.Count ? way[i + 2] : 2f * way[i + 1] - way[i];
                    for (int s = 1; s <= steps; s++) {
                        pts.Add(steps == 1 ? way[i + 1] : CatmullRom(p0, way[i], way[i + 1], p3, s / (float)steps));
                    }
                }
                dist.Add(0f);
                for (int i = 1; i < pts.Count; i++) {
                    dist.Add(dist[i - 1] + Vector3.Distance(pts[i - 1], pts[i]));
                }
            }, e => {
                if (pts.Count == 1) {
                    t.position = pts[0];
                    return;
                }
                float d = Mathf.Clamp01(e) * dist[dist.Count - 1];
                int i = 1;
                while (i < pts.Count - 1 && dist[i] < d) {
                    i++;
                }
                float len = dist[i] - dist[i - 1];
                t.position = Lerp(pts[i - 1], pts[i], len > 0f ? (d - dist[i - 1]) / len : 1f);
            });
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u) {
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }
        #endregion

        #region Shake
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) {
            return DOShakePosition(t, duration, Vector3.one * strength, vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) {
            return Shake(t, () => t.localPosition, v => t.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v, duration, strength, vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) {
            return DOShakeRotation(t, duration, Vector3.one * strength, vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true) {
            return Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, strength, vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) {
            return Shake(t, () => t.localScale, v => t.localScale = v, duration, Vector3.one * strength, vibrato, randomness, fadeOut);
        }

        // Goes through vibrato-a-second random offsets (each turned about half a turn, give or take randomness degrees,
        // from the one before; smaller towards the end with fadeOut) and back to the start value.
        private static Tweener Shake(Transform t, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut) {
            int n = Math.Max(2, (int)Math.Round(Math.Max(1, vibrato) * duration));
            Vector3[] offsets = new Vector3[n + 1];
            double angle = DOTween.rng.NextDouble() * 360.0;
            for (int i = 1; i < n; i++) {
                angle += 180.0 + (DOTween.rng.NextDouble() * 2.0 - 1.0) * randomness;
                float rad = (float)(angle * Math.PI / 180.0);
                Vector3 dir = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), (float)(DOTween.rng.NextDouble() * 2.0 - 1.0));
                offsets[i] = Vector3.Scale(strength, dir) * (fadeOut ? (n - i) / (float)n : 1f);
            }
            Vector3 from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = get(), e => {
                float s = Mathf.Clamp01(e) * n;
                int i = Math.Min((int)s, n - 1);
                set(from + Lerp(offsets[i], offsets[i + 1], s - i));
            });
        }
        #endregion

        #region Control by target
        /// <summary>
        /// DOTween's DOKill returns how many tweens it killed, and with complete set it first sends
        /// each one to its end; whether this stub does the same depends on Kill and ForTarget.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) {
            return DOTween.ForTarget(target, t => t.Kill(complete));
        }

        public static int DOPause(this Component target) {
            return DOTween.ForTarget(target, t => t.playing = false);
        }

        public static int DOPlay(this Component target) {
            return DOTween.ForTarget(target, t => t.playing = true);
        }
        #endregion
    }
}
