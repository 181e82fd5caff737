// Stand-in for the Unity engine's ParticleSystem (UnityEngine): no particles are drawn; a played system emits for its duration (for ever when looping) and stays alive until the last particle's lifetime has passed, by scaled time.
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class ParticleSystem : Component {
        // The main module's settings, read and written through to the system.
        public struct MainModule {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) {
                m_System = system;
            }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public float startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public float startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
        }

        public struct EmissionModule {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) {
                m_System = system;
            }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
        }

        // Systems on active objects, in the order they became active.
        private static readonly List<ParticleSystem> s_Active = new List<ParticleSystem>();

        // The engine's defaults.
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private float m_StartLifetime = 5f;
        private float m_StartSpeed = 5f;
        private bool m_PlayOnAwake = true;
        private bool m_EmissionEnabled = true;

        // Run-time state: time since Play, when emission ends (Stop or the duration), whether it has particles or emits.
        private float m_Time;
        private float m_EmitEnd;
        private bool m_Alive;
        private bool m_Stopping;
        private bool m_Paused;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return m_Alive && !m_Stopping && !m_Paused; } }
        public bool isStopped { get { return !m_Alive; } }

        // The engine's withChildren default: the call applies to the systems of the child objects too.
        public void Play(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                if (ps.m_Paused) {
                    ps.m_Paused = false;
                } else if (!ps.m_Alive || ps.m_Stopping) {
                    ps.m_Time = 0f;
                    ps.m_EmitEnd = ps.m_Loop ? float.PositiveInfinity : ps.m_Duration;
                    ps.m_Alive = true;
                    ps.m_Stopping = false;
                }
            }
        }

        // Emission ends; the particles already out live on.
        public void Stop(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                if (ps.m_Alive && !ps.m_Stopping) {
                    ps.m_Stopping = true;
                    ps.m_Paused = false;
                    ps.m_EmitEnd = Mathf.Min(ps.m_EmitEnd, ps.m_Time);
                    ps.CheckEnd();
                }
            }
        }

        public void Pause(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                ps.m_Paused = ps.m_Alive;
            }
        }

        // Removes the particles: a system that no longer emits is done.
        public void Clear(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                if (ps.m_Alive && ps.m_Time >= ps.m_EmitEnd) {
                    ps.Finish();
                }
            }
        }

        // Whether it (or a child system) has particles or will emit more.
        public bool IsAlive(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                if (ps.m_Alive) {
                    return true;
                }
            }
            return false;
        }

        // Systems on active objects only: an inactive one doesn't play.
        private ParticleSystem[] Systems(bool withChildren) {
            if (withChildren) {
                return GetComponentsInChildren<ParticleSystem>(false);
            }
            return m_GameObject.activeInHierarchy ? new ParticleSystem[] { this } : new ParticleSystem[0];
        }

        private void CheckEnd() {
            float end = m_EmitEnd + (m_EmissionEnabled ? m_StartLifetime : 0f);
            if (m_Time >= end) {
                Finish();
            }
        }

        private void Finish() {
            m_Alive = false;
            m_Stopping = false;
            m_Paused = false;
        }

        internal static void TickAll() {
            float dt = Time.deltaTime;
            foreach (ParticleSystem ps in s_Active.ToArray()) {
                if (!ps.destroyed && ps.m_Alive && !ps.m_Paused) {
                    ps.m_Time += dt;
                    ps.CheckEnd();
                }
            }
        }

        // Activating the object plays a playOnAwake system; deactivating it stops and clears it.
        internal override void EngineOnEnable() {
            s_Active.Add(this);
            if (m_PlayOnAwake) {
                Play(false);
            }
        }

        internal override void EngineOnDisable() {
            World.RemoveRef(s_Active, this);
            Finish();
        }

        internal override void ResetForClone() {
            base.ResetForClone();
            Finish();
        }

        internal static void ResetState() {
            s_Active.Clear();
        }
    }
}
