// Stand-in for the Unity engine's Time (UnityEngine): frame time as stepped by EngineHost.
using System;

namespace UnityEngine {
    public static class Time {
        internal static double timeD;
        internal static double unscaledTimeD;
        private static float s_TimeScale = 1f;
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;
        private static int s_FrameCount;
        private static float s_FixedDeltaTime = 0.02f;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Here this is the frame-stepped unscaled clock, so it only advances by the time handed to
        /// Step; in Unity it reads the real clock and moves on even within one frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }
        public static int frameCount { get { return s_FrameCount; } }

        public static float fixedDeltaTime {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = Math.Max(value, 0.0001f); }
        }

        public static float timeScale {
            get { return s_TimeScale; }
            set {
                if (value < 0f || value > 100f) {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        internal static void Step(float frameTime) {
            s_UnscaledDeltaTime = frameTime;
            s_DeltaTime = frameTime * s_TimeScale;
            unscaledTimeD += frameTime;
            timeD += (double)frameTime * s_TimeScale;
            s_FrameCount++;
        }

        internal static void ResetClock() {
            timeD = 0;
            unscaledTimeD = 0;
            s_TimeScale = 1f;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
