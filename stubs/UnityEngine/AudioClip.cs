// Stand-in for the Unity engine's AudioClip (UnityEngine): a sound's name and length (from a WAV header or AudioClip.Create); no samples are kept.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
    public sealed class AudioClip : Object {
        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;

        private AudioClip() {
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }

        /// <summary>
        /// A lengthSamples of zero or less is kept here, unlike Unity, which throws
        /// ArgumentException; the stream flag is ignored.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            if (channels <= 0) {
                throw new ArgumentException("Number of channels must be greater than zero.");
            }
            if (frequency <= 0) {
                throw new ArgumentException("Frequency must be greater than zero.");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }

        // Reads the RIFF header: channels, sample rate and block size from "fmt ", the size of "data"; null when it isn't a WAV file.
        internal static AudioClip FromWav(string name, byte[] data) {
            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE") {
                return null;
            }
            int channels = 0;
            int sampleRate = 0;
            int blockAlign = 0;
            long dataSize = -1;
            int pos = 12;
            while (pos + 8 <= data.Length) {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                long size = BitConverter.ToUInt32(data, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= data.Length) {
                    channels = BitConverter.ToUInt16(data, body + 2);
                    sampleRate = BitConverter.ToInt32(data, body + 4);
                    blockAlign = BitConverter.ToUInt16(data, body + 12);
                } else if (id == "data") {
                    dataSize = Math.Min(size, data.Length - body);
                    break;
                }
                pos = (int)Math.Min(int.MaxValue, body + size + (size & 1));
            }
            if (channels <= 0 || sampleRate <= 0 || blockAlign <= 0 || dataSize < 0) {
                return null;
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Channels = channels;
            clip.m_Frequency = sampleRate;
            clip.m_Samples = (int)(dataSize / blockAlign);
            return clip;
        }
    }
}
