// Part of the Unity engine stand-in (UnityEngine): the host's surface to reset the world, register scene builders, step frames and see the objects.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class EngineHost {
        public const float FrameTime = 1f / 60f;

        private static bool s_InFrame;

        // Called each frame after the time step and input, before Start and Update.
        public static event Action BeforeUpdate;

        // Called each frame after Update, coroutines, Invoke and LateUpdate, before the end of the frame.
        public static event Action AfterUpdate;

        // Per-frame work of the other stand-ins (tweens, video players), run after LateUpdate; kept across Reset.
        internal static readonly List<Action> Tickers = new List<Action>();

        // Raised at the end of Reset, so that the other stand-ins drop their state.
        internal static event Action WorldReset;

        public static bool QuitRequested { get { return Application.quitRequested; } }

        // A fresh world: every object dropped without callbacks, no scenes, time 0, input cleared, Random seeded with 0.
        public static void Reset() {
            World.Clear();
            SceneManager.ResetState();
            Time.ResetClock();
            Input.Clear();
            Random.InitState(0);
            Application.ResetState();
            Resources.ClearCache();
            Screen.ResetState();
            QualitySettings.ResetState();
            Cursor.ResetState();
            Camera.ResetState();
            Physics2D.ResetState();
            SendMouseEvents.ResetState();
            EventSystem.ResetState();
            Animator.ResetState();
            ParticleSystem.ResetState();
            BeforeUpdate = null;
            AfterUpdate = null;
            Raise(WorldReset);
        }

        public static void RegisterScene(string name, Action build) {
            if (name == null || build == null) {
                throw new ArgumentNullException(name == null ? "name" : "build");
            }
            SceneManager.Register(name, build);
        }

        // One frame: time step, input edges, audio, physics (bodies, then trigger/collision messages), mouse messages, UI pointer,
        // BeforeUpdate, Start, Update, coroutines, Invoke, animators and particle systems, LateUpdate, AfterUpdate, end-of-frame
        // coroutines, queued destroys, pending scene load.
        public static void Frame() {
            if (s_InFrame) {
                throw new InvalidOperationException("EngineHost.Frame was called from inside a frame.");
            }
            s_InFrame = true;
            try {
                Time.Step(FrameTime);
                Input.BeginFrame();
                World.TickAudio(FrameTime);
                Raise(Physics2D.Step);
                Raise(SendMouseEvents.DoSendMouseEvents);
                Raise(EventSystem.ProcessPointer);
                Raise(BeforeUpdate);
                World.RunStarts();
                World.RunUpdates(false);
                World.RunCoroutines(false);
                World.RunInvokes();
                Raise(Animator.TickAll);
                Raise(ParticleSystem.TickAll);
                World.RunUpdates(true);
                foreach (Action tick in Tickers.ToArray()) {
                    Raise(tick);
                }
                Raise(AfterUpdate);
                World.RunCoroutines(true);
                World.RunPendingDestroys();
                SceneManager.ProcessPendingLoad();
            } finally {
                s_InFrame = false;
            }
        }

        // Frames until that much unscaled time has passed (at least one); stops early once quit is requested.
        public static void Run(float seconds) {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.0001));
            for (int i = 0; i < frames; i++) {
                Frame();
                if (QuitRequested) {
                    return;
                }
            }
        }

        // Root objects of the active scene and the kept (DontDestroyOnLoad) ones, in creation order, active or not.
        public static List<GameObject> RootObjects() {
            return World.Roots();
        }

        // "Root/child/grandchild" from a root of RootObjects(), inactive objects included; null when missing.
        public static GameObject FindPath(string path) {
            if (string.IsNullOrEmpty(path)) {
                return null;
            }
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in World.Roots()) {
                if (root.name != parts[0]) {
                    continue;
                }
                GameObject found = GameObject.FindPathFrom(root, parts, 1, false);
                if ((object)found != null) {
                    return found;
                }
            }
            return null;
        }

        private static void Raise(Action hook) {
            if (hook == null) {
                return;
            }
            foreach (Action h in hook.GetInvocationList()) {
                try {
                    h();
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }
    }
}
