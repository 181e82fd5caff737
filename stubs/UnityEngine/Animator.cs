// Stand-in for the Unity engine's Animator and animation clips (UnityEngine): nothing is animated; a clip plays for its length by scaled time and calls its animation events' functions on the object's scripts.
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class AnimationEvent {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    // A clip's name, length and events; the host makes them (the engine reads them from assets).
    public sealed class AnimationClip : Object {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    // The clips an Animator can play; the first is its default state.
    public class RuntimeAnimatorController : Object {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour {
        // Enabled animators on active objects, in the order they were enabled.
        private static readonly List<Animator> s_Enabled = new List<Animator>();

        private AnimationClip m_Clip;
        private float m_Time;
        private bool m_Playing;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Starts the clip of that name from its beginning.
        public void Play(string stateName) {
            AnimationClip found = null;
            if (runtimeAnimatorController != null) {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips) {
                    if (clip != null && clip.name == stateName) {
                        found = clip;
                        break;
                    }
                }
            }
            if (found == null) {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            Begin(found);
        }

        private void Begin(AnimationClip clip) {
            m_Clip = clip;
            m_Time = 0f;
            m_Playing = clip != null;
        }

        // Events whose time falls in this step fire; at the clip's end those up to its length do, and the clip stops there.
        private void Tick(float dt) {
            if (!m_Playing || m_Clip == null) {
                return;
            }
            AnimationClip clip = m_Clip;
            float previous = m_Time;
            m_Time += dt;
            bool ended = m_Time >= clip.length;
            if (ended) {
                m_Playing = false;
            }
            foreach (AnimationEvent e in clip.events) {
                if (e == null || e.time < previous || !(e.time < m_Time || (ended && e.time <= clip.length))) {
                    continue;
                }
                if (destroyed || !isActiveAndEnabled) {
                    return;
                }
                if (!Messages.SendToObject(m_GameObject, e.functionName, null)) {
                    Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' has no receiver! Are you missing a component?");
                }
            }
        }

        internal static void TickAll() {
            float dt = Time.deltaTime;
            foreach (Animator a in s_Enabled.ToArray()) {
                if (!a.destroyed && a.isActiveAndEnabled) {
                    a.Tick(dt);
                }
            }
        }

        // Enabling starts the default (first) clip, as the engine resets an Animator to its default state.
        internal override void EngineOnEnable() {
            s_Enabled.Add(this);
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            Begin(clips != null && clips.Length > 0 ? clips[0] : null);
        }

        internal override void EngineOnDisable() {
            World.RemoveRef(s_Enabled, this);
            m_Playing = false;
        }

        internal static void ResetState() {
            s_Enabled.Clear();
        }
    }
}
