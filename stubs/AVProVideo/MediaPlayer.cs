// Stand-in for AVPro Video's MediaPlayer (RenderHeads.Media.AVProVideo): opens a video file by location and raises its events from frame to frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo {
    public enum ErrorCode { None, LoadFailed, DecodeFailed }

    // Would derive from UnityEvent<MediaPlayer, EventType, ErrorCode>, which the engine stand-in lacks; same calls.
    public class MediaPlayerEvent {
        public enum EventType { ReadyToPlay, FirstFrameReady, FinishedPlaying, Error }

        private List<Action<MediaPlayer, EventType, ErrorCode>> m_Listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call) {
            m_Listeners.Add(call);
        }

        public void RemoveListener(Action<MediaPlayer, EventType, ErrorCode> call) {
            m_Listeners.Remove(call);
        }

        public void RemoveAllListeners() {
            m_Listeners.Clear();
        }

        public void Invoke(MediaPlayer player, EventType type, ErrorCode code) {
            foreach (Action<MediaPlayer, EventType, ErrorCode> call in m_Listeners.ToArray()) {
                call(player, type, code);
            }
        }
    }

    // The frame after opening: ReadyToPlay (playing from then on when autoPlay) or Error; the frame after that
    // FirstFrameReady. FinishedPlaying once the playing time reaches the end.
    public class MediaPlayer : MonoBehaviour {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder }

        private static readonly List<MediaPlayer> s_Open = new List<MediaPlayer>();
        private MediaPlayerEvent m_Events;
        private BaseMediaPlayer m_Player;
        private int m_Stage;
        private int m_StageFrame;
        private bool m_AutoPlay;

        static MediaPlayer() {
            EngineHost.Tickers.Add(Tick);
            EngineHost.WorldReset += () => s_Open.Clear();
        }

        public MediaPlayerEvent Events { get { return m_Events ?? (m_Events = new MediaPlayerEvent()); } }

        // Null until a file has been opened, and after one that could not be.
        public BaseMediaPlayer Player { get { return m_Player; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true) {
            if (m_Player != null) {
                m_Player.CloseVideo();
            }
            double ms = -1;
            try {
                string full = path;
                if (location == FileLocation.RelativeToProjectFolder) {
                    full = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), path.Replace('\\', '/')));
                } else if (location == FileLocation.RelativeToStreamingAssetsFolder) {
                    full = Path.Combine(Application.streamingAssetsPath, path);
                }
                // Unlike AVPro Video, which decodes the file and shows its frames, this stub only
                // reads the duration from an MP4 movie header and decodes nothing; a file without
                // a readable header leaves Player null, and the next frame raises Error with
                // LoadFailed.
                ms = Mp4Header.ReadDurationMs(full);
            } catch (Exception) {
            }
            m_Player = ms >= 0 ? new BaseMediaPlayer(ms) : null;
            m_AutoPlay = autoPlay;
            m_Stage = 1;
            m_StageFrame = Time.frameCount;
            if (!s_Open.Exists(p => ReferenceEquals(p, this))) {
                s_Open.Add(this);
            }
            return m_Player != null;
        }

        private static void Tick() {
            foreach (MediaPlayer mp in s_Open.ToArray()) {
                if (mp != null) {
                    try {
                        mp.Step();
                    } catch (Exception e) {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
            s_Open.RemoveAll(mp => mp == null || (mp.m_Stage == 0 && (mp.m_Player == null || !mp.m_Player.open)));
        }

        private void Step() {
            BaseMediaPlayer p = m_Player;
            if (p != null && !p.open) {
                m_Stage = 0;
                return;
            }
            if (p != null && p.Advance(Time.unscaledDeltaTime * 1000.0)) {
                Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
            if (m_Stage == 0 || Time.frameCount <= m_StageFrame) {
                return;
            }
            if (m_Stage == 2) {
                m_Stage = 0;
                Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
            } else if (p == null) {
                m_Stage = 0;
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
            } else {
                m_Stage = 2;
                m_StageFrame = Time.frameCount;
                if (m_AutoPlay) {
                    p.Play();
                }
                Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
            }
        }

        internal override void ResetForClone() {
            base.ResetForClone();
            m_Player = null;
            m_Stage = 0;
        }
    }
}
