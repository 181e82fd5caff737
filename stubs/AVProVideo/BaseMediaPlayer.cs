// Stand-in for AVPro Video's BaseMediaPlayer (RenderHeads.Media.AVProVideo): one opened video's playing state, time and volume; and the MP4 header read that gives its duration.
using System;
using System.IO;
using System.Text;

namespace RenderHeads.Media.AVProVideo {
    // Plays in real time (unscaled frame time), stops at the end; Play at the end starts over.
    public class BaseMediaPlayer {
        internal bool open = true;
        private double m_DurationMs;
        private double m_TimeMs;
        private bool m_Playing;
        private bool m_FinishedRaised;
        private float m_Volume = 1f;

        internal BaseMediaPlayer(double durationMs) {
            m_DurationMs = durationMs;
        }

        public void Play() {
            if (!open) {
                return;
            }
            if (m_TimeMs >= m_DurationMs) {
                m_TimeMs = 0;
                m_FinishedRaised = false;
            }
            m_Playing = true;
        }

        public void Pause() {
            m_Playing = false;
        }

        public void Stop() {
            m_Playing = false;
        }

        // Stops and forgets the video: no duration, time 0.
        public void CloseVideo() {
            open = false;
            m_Playing = false;
            m_DurationMs = 0;
            m_TimeMs = 0;
        }

        public bool IsPlaying() {
            return m_Playing;
        }

        public void SetVolume(float volume) {
            m_Volume = Math.Clamp(volume, 0f, 1f);
        }

        public float GetVolume() {
            return m_Volume;
        }

        public float GetDurationMs() {
            return (float)m_DurationMs;
        }

        public float GetCurrentTimeMs() {
            return (float)m_TimeMs;
        }

        public void Seek(float timeMs) {
            if (!open) {
                return;
            }
            m_TimeMs = Math.Clamp((double)timeMs, 0, m_DurationMs);
            if (m_TimeMs < m_DurationMs) {
                m_FinishedRaised = false;
            }
        }

        // Moves the time on while playing; true when this reached the end (once until played or sought again).
        internal bool Advance(double ms) {
            if (!m_Playing) {
                return false;
            }
            m_TimeMs = Math.Min(m_TimeMs + ms, m_DurationMs);
            if (m_TimeMs < m_DurationMs) {
                return false;
            }
            m_Playing = false;
            bool first = !m_FinishedRaised;
            m_FinishedRaised = true;
            return first;
        }
    }

    public static class Mp4Header {
        // The duration in ms from the movie header (moov > mvhd: version 0 with 32-bit timescale and duration, version 1
        // with a 64-bit duration); -1 when the file can't be read or has no known duration.
        public static double ReadDurationMs(string path) {
            try {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                    long moovEnd, mvhdEnd;
                    long moov = FindBox(fs, 0, fs.Length, "moov", out moovEnd);
                    long mvhd = moov < 0 ? -1 : FindBox(fs, moov, moovEnd, "mvhd", out mvhdEnd);
                    if (mvhd < 0) {
                        return -1;
                    }
                    byte[] h = new byte[32];
                    fs.Position = mvhd;
                    int got = fs.ReadAtLeast(h, 32, false);
                    bool v1 = got > 0 && h[0] == 1;
                    if (got < (v1 ? 32 : 20)) {
                        return -1;
                    }
                    ulong timescale = BigEndian(h, v1 ? 20 : 12, 4);
                    ulong duration = BigEndian(h, v1 ? 24 : 16, v1 ? 8 : 4);
                    if (timescale == 0 || duration == (v1 ? ulong.MaxValue : uint.MaxValue)) {
                        return -1;
                    }
                    return duration * 1000.0 / timescale;
                }
            } catch (Exception) {
                return -1;
            }
        }

        // The content start of the first box of that type among the boxes in [start, end), and its end; -1 if none.
        private static long FindBox(FileStream fs, long start, long end, string type, out long boxEnd) {
            byte[] b = new byte[16];
            boxEnd = -1;
            for (long pos = start; pos + 8 <= end;) {
                fs.Position = pos;
                if (fs.ReadAtLeast(b, 8, false) < 8) {
                    return -1;
                }
                long size = (long)BigEndian(b, 0, 4);
                long header = 8;
                if (size == 1) {
                    if (fs.ReadAtLeast(new Span<byte>(b, 8, 8), 8, false) < 8) {
                        return -1;
                    }
                    size = (long)BigEndian(b, 8, 8);
                    header = 16;
                } else if (size == 0) {
                    size = end - pos;
                }
                if (size < header || size > end - pos) {
                    return -1;
                }
                if (Encoding.ASCII.GetString(b, 4, 4) == type) {
                    boxEnd = pos + size;
                    return pos + header;
                }
                pos += size;
            }
            return -1;
        }

        private static ulong BigEndian(byte[] b, int offset, int count) {
            ulong v = 0;
            for (int i = 0; i < count; i++) {
                v = (v << 8) | b[offset + i];
            }
            return v;
        }
    }
}
