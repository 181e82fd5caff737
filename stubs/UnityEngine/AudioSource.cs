// Stand-in for the Unity engine's AudioSource (UnityEngine): plays a clip for its length, its time advanced each frame by the unscaled frame time; nothing is heard.
namespace UnityEngine {
    public class AudioSource : Behaviour {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Time;
        private bool m_Playing;
        private bool m_Paused;

        public AudioClip clip {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public float time {
            get { return m_Time; }
            set { m_Time = value < 0f ? 0f : value; }
        }

        // Starts from time (0 after Stop or the clip's end); restarts a clip that is playing; resumes a paused one.
        public void Play() {
            if (!isActiveAndEnabled) {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null) {
                return;
            }
            if (m_Paused) {
                m_Paused = false;
                m_Playing = true;
                return;
            }
            if (m_Playing) {
                m_Time = 0f;
            }
            m_Playing = true;
        }

        public void Pause() {
            if (m_Playing) {
                m_Paused = true;
            }
        }

        public void UnPause() {
            m_Paused = false;
        }

        public void Stop() {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        internal void Tick(float frameTime) {
            if (!m_Playing || m_Paused) {
                return;
            }
            if (m_Clip == null || m_Clip.length <= 0f) {
                Stop();
                return;
            }
            // A negative pitch still moves time forward here, since its absolute value is taken.
            // In Unity a negative pitch plays the clip backwards.
            m_Time += frameTime * System.Math.Abs(pitch);
            float length = m_Clip.length;
            if (m_Time >= length) {
                if (loop) {
                    m_Time %= length;
                } else {
                    Stop();
                }
            }
        }

        internal override void EngineOnEnable() {
            if (playOnAwake && m_Clip != null) {
                Play();
            }
        }

        internal override void EngineOnDisable() {
            Stop();
        }

        internal override void ResetForClone() {
            base.ResetForClone();
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }
    }
}
